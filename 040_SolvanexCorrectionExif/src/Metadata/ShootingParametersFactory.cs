/*
 * Shared MEF part that builds a ShootingParameters snapshot from an item's metadata. The item's
 * Source must implement IDopMetadataHolder, or the cast throws InvalidCastException.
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
    internal class ShootingParametersFactory : IMetadataFactory
    {
        public IMetadata Create([NotNull] IDopItem item)
        {
            return new ShootingParameters(((IDopMetadataHolder)item.Source).Metadata);
        }
    }
}
