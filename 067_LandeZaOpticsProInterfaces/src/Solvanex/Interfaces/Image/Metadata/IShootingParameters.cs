/*
 * Exposure metadata whose numeric settings are nullable. Program, metering and flash use the EXIF
 * enums, where zero means NotDefined for program and metering but means the flash did not fire for
 * flash mode.
 */
using PelveNex.Caching;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IShootingParameters : IMetadata
    {
        int? ISO { get; }
        double? Aperture { get; }
        double? ExposureTime { get; }
        double? ExposureBias{ get; }
        ExifExposureProgram ExposureProgram { get; }
        ExifMeteringMode MeteringMode { get; }
        ExifFlashMode FlashMode { get; }
    }
}
