/*
 * Metadata exposing the image rotation recorded in EXIF.
 */
using PelveNex.Caching;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IRotation : IMetadata
    {
        ImageRotation ExifRotation { get; }
    }
}
