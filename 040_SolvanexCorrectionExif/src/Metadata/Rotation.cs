/*
 * Converts the stored EXIF rotation value into an ImageRotation through the injected EXIF helper,
 * once, at construction. A missing value is passed as its type's default.
 */
#region Usings

using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    internal class Rotation : IRotation
    {
        public Rotation([NotNull] IDOPMetadata metadata, [NotNull] IExifHelper exifHelper)
        {
            this.ExifRotation = exifHelper.GetRotationFromExif(metadata.Rotation.GetValueOrDefault());
        }

        public ImageRotation ExifRotation { get; }
    }
}
