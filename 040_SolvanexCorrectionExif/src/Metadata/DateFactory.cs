/*
 * Shared MEF part that creates a Date snapshot from the metadata of an item. The item's Source
 * must implement IDopMetadataHolder; any other source type makes the cast throw
 * InvalidCastException.
 */
#region Usings

using System.ComponentModel.Composition;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    #region Usings

    #endregion

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DateFactory : IMetadataFactory
    {
        public IMetadata Create([NotNull] IDopItem item)
        {
            return new Date(((IDopMetadataHolder)item.Source).Metadata);
        }
    }
}
