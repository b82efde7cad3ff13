namespace LandeZa.OpticsPro.DopCommon
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Helpers;

    /// <summary>
    /// Helper class for exif. The exif helper module (IExifHelper) too: the rotation is also
    /// called statically.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExifHelper : IExifHelper
    {
        /// <summary>
        /// Gets the rotation from exif.
        /// </summary>
        /// <param name="exifRotation">The exif rotation.</param>
        /// <returns>The image rotation in LandeZa Optics</returns>
        public static ImageRotation GetRotationFromExif(short exifRotation)
        {
            // Only tags 1, 3, 6 and 8 map to a rotation; mirrored orientations and unknown values
            // fall back to no rotation.
            switch (exifRotation)
            {
                // 1: Rotation0
                case 1:
                    return ImageRotation.Clockwise0;                 
                case 3:
                    // 180
                    return ImageRotation.Clockwise180;
                case 6:
                    // 90
                    return ImageRotation.Clockwise90;
                case 8:
                    // 270
                    return ImageRotation.Clockwise270;

                default:
                    return ImageRotation.Clockwise0;
            }
        }

        ImageRotation IExifHelper.GetRotationFromExif(short exifRotation)
        {
            return GetRotationFromExif(exifRotation);
        }

        /// <summary>
        /// Parses an XMP GPS coordinate "DDD,MM.mmk" or "DDD,MM,SSk" (k: N, S, E or W), e.g.
        /// "48,50.5N", into the three EXIF parts degrees, minutes and seconds (boxed doubles; with
        /// decimal minutes the seconds are 0, as EXIF writes them) and the reference letter.
        /// </summary>
        public bool TryParseDegreesDecimalMinutes(string gpsCoordinateRaw, out object[] gpsCoordinates, out string gpsRef)
        {
            gpsCoordinates = null;
            gpsRef = null;

            if (string.IsNullOrWhiteSpace(gpsCoordinateRaw))
            {
                return false;
            }

            var text = gpsCoordinateRaw.Trim();
            var reference = char.ToUpperInvariant(text[text.Length - 1]);
            if ("NSEW".IndexOf(reference) < 0)
            {
                return false;
            }

            var parts = text.Substring(0, text.Length - 1).Split(',');
            if (parts.Length < 2 || parts.Length > 3)
            {
                return false;
            }

            var values = new object[] { 0.0, 0.0, 0.0 };
            for (int i = 0; i < parts.Length; i++)
            {
                double value;
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0)
                {
                    return false;
                }

                values[i] = value;
            }

            gpsCoordinates = values;
            gpsRef = reference.ToString();
            return true;
        }

        /// <summary>
        /// Parses an XMP GPS altitude, a rational "numerator/denominator" (or a plain number) in
        /// metres. As in the EXIF tags, the altitude is given positive and the reference tells the
        /// side: 0 above sea level, 1 below (a negative value).
        /// </summary>
        public bool TryParseRationalAltitude(string gpsAltitudeRaw, out double gpsAltitude, out int gpsAltitudeRef)
        {
            gpsAltitude = 0;
            gpsAltitudeRef = 0;

            if (string.IsNullOrWhiteSpace(gpsAltitudeRaw))
            {
                return false;
            }

            var parts = gpsAltitudeRaw.Trim().Split('/');
            double numerator;
            double denominator = 1;
            if (parts.Length > 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numerator)
                || (parts.Length == 2 && !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out denominator))
                || denominator == 0)
            {
                return false;
            }

            var metres = numerator / denominator;
            gpsAltitude = Math.Abs(metres);
            gpsAltitudeRef = metres < 0 ? 1 : 0;
            return true;
        }
    }
}
