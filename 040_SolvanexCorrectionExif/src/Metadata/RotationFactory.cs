/*
 * Shared MEF part that gets the EXIF helper by constructor injection and builds a Rotation from
 * the metadata of an IDopMetadataHolder source. The same helper instance serves every Rotation
 * created, and any other source type makes the cast throw.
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
    internal class RotationFactory : IMetadataFactory
    {
        private readonly IExifHelper exifHelper;

        [ImportingConstructor]
        public RotationFactory(IExifHelper exifHelper)
        {
            this.exifHelper = exifHelper;
        }

        public IMetadata Create([NotNull] IDopItem item)
        {
            return new Rotation(((IDopMetadataHolder)item.Source).Metadata, this.exifHelper);
        }
    }
}
