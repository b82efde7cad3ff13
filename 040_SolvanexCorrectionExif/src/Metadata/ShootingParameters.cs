/*
 * Copies shooting settings from metadata at construction. Aperture, exposure time and bias are
 * copied as they are. Each of the three enum-coded fields is converted to a 16-bit number and
 * assigned only when it matches a defined member, so an unknown or missing code leaves the
 * property at its enum default.
 */
#region Usings

using System;
using System.Diagnostics.CodeAnalysis;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    internal class ShootingParameters : IShootingParameters
    {
        [SuppressMessage("ReSharper", "PossibleInvalidCastException")]
        public ShootingParameters([NotNull] IDOPMetadata metadata)
        {
            // The lifted comparison is false for a missing ISO, so null stays null, and 0 or a
            // negative ISO also becomes null.
            this.ISO = metadata.ISO > 0 ? metadata.ISO : null;
            this.Aperture = metadata.Aperture;
            this.ExposureTime = metadata.ExposureTime;
            this.ExposureBias = metadata.ExposureBias;

            // A value outside the Int16 range makes Convert.ToInt16 throw OverflowException.
            // Enum.IsDefined also throws ArgumentException when the boxed type differs from the
            // enum's underlying type, so this Int16 conversion must match how each enum is
            // declared.
            var exposureProgram = Convert.ToInt16(metadata.ExposureProgram.GetValueOrDefault());
            if (Enum.IsDefined(typeof(ExifExposureProgram), exposureProgram))
            {
                this.ExposureProgram = (ExifExposureProgram)exposureProgram;
            }

            var meteringMode = Convert.ToInt16(metadata.MeteringMode.GetValueOrDefault());
            if (Enum.IsDefined(typeof(ExifMeteringMode), meteringMode))
            {
                this.MeteringMode = (ExifMeteringMode)meteringMode;
            }

            var flashMode = Convert.ToInt16(metadata.FlashMode.GetValueOrDefault());
            if (Enum.IsDefined(typeof(ExifFlashMode), flashMode))
            {
                this.FlashMode = (ExifFlashMode)flashMode;
            }
        }

        public int? ISO { get; }

        public double? Aperture { get; }

        public double? ExposureTime { get; }

        public double? ExposureBias { get; }

        public ExifExposureProgram ExposureProgram { get; }

        public ExifMeteringMode MeteringMode { get; }

        public ExifFlashMode FlashMode { get; }
    }
}
