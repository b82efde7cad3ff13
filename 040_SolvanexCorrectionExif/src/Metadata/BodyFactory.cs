/*
 * Shared MEF part that wraps an item's metadata in a Body object. The item's Source must implement
 * IDopMetadataHolder, or the cast throws InvalidCastException.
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
    internal class BodyFactory : IMetadataFactory
    {
        public IMetadata Create([NotNull] IDopItem item)
        {
            return new Body(((IDopMetadataHolder)item.Source).Metadata);
        }
    }
}
