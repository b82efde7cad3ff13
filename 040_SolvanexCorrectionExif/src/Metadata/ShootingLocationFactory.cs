/*
 * Shared MEF part that receives the metadata helper through its importing constructor and builds a
 * ShootingLocation from the metadata of an item whose Source is an IDopMetadataHolder. The same
 * helper is used for every location, and any other source type makes the cast throw.
 */
#region Usings

using System.ComponentModel.Composition;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    #region Usings

    #endregion

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ShootingLocationFactory : IMetadataFactory
    {
        private readonly IMetadataHelper metadataHelper;

        [ImportingConstructor]
        public ShootingLocationFactory(IMetadataHelper metadataHelper)
        {
            this.metadataHelper = metadataHelper;
        }

        public IMetadata Create([NotNull] IDopItem item)
        {
            return new ShootingLocation(this.metadataHelper, ((IDopMetadataHolder)item.Source).Metadata);
        }
    }
}
