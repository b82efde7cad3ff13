/*
 * Shared MEF part that builds a Lens from an item whose Source implements IDopSingleSource. That
 * source supplies both the metadata and the module description, and any other source type throws
 * on the cast.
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
    internal class LensFactory : IMetadataFactory
    {
        public IMetadata Create([NotNull] IDopItem item)
        {
            return new Lens(((IDopSingleSource)item.Source).Metadata, (IDopSingleSource)item.Source);
        }
    }
}
