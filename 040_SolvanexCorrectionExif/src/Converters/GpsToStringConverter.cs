/*
 * Turns a shooting location into up to three text lines: altitude, latitude and longitude, each
 * labelled from localized resources. Convert leaves the target unchanged on null and shows the
 * NoGPSData resource when HasGpsInfo is false. Otherwise it delegates to GenerateGpsInfo, which
 * builds each line only when its data is present and joins the non-empty lines with newlines.
 */
#region Usings

using System;
using System.Globalization;
using System.Linq;
using Solvanex.Correction.Exif.Helpers;
using Solvanex.Correction.Exif.Properties;
using Solvanex.Interfaces.Image.Metadata;

#endregion

namespace Solvanex.Correction.Exif.Converters
{
    #region Usings

    #endregion

    public class GpsToStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // A non-null value that does not implement IShootingLocation throws
            // InvalidCastException here.
            var gps = (IShootingLocation)value;
            if (!gps.HasGpsInfo)
            {
                return Resources.NoGPSData;
            }

            return GenerateGpsInfo(gps);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private string GenerateGpsInfo(IShootingLocation gps)
        {
            var altitude = string.Empty;
            var longitude = string.Empty;
            var latitude = string.Empty;

            if (gps.Altitude.HasValue)
            {
                double ifAltitude;
                // An AltitudeRef of 1 makes the altitude negative; any other value, or none, keeps
                // it positive. For example, Altitude 12.34 with ref 1 gives the altitude label
                // followed by -12.3 m, with the separator taken from the current culture.
                if (gps.AltitudeRef.HasValue && (gps.AltitudeRef.Value == 1))
                {
                    ifAltitude = -1;
                }
                else
                {
                    ifAltitude = 1;
                }

                altitude = string.Format("{0} {1:0.0} m",
                    Resources.Altitude,
                    gps.Altitude.Value * ifAltitude);
            }

            // A coordinate needs both its value array and a non-empty reference text; if either is
            // missing, that whole line is dropped.
            if ((gps.Latitude != null) && !string.IsNullOrEmpty(gps.LatitudeRef))
            {
                var convertedLatitude = RadialCoordinatesHelper.ConvertToDegreesMinutesSeconds(gps.Latitude);
                latitude = string.Format("{0} {1}",
                    Resources.Latitude,
                    RadialCoordinatesHelper.FormatCoordinate(convertedLatitude, gps.LatitudeRef));
            }

            if ((gps.Longitude != null) && !string.IsNullOrEmpty(gps.LongitudeRef))
            {
                var convertedLongitude = RadialCoordinatesHelper.ConvertToDegreesMinutesSeconds(gps.Longitude);
                longitude = string.Format("{0} {1}",
                    Resources.Longitude,
                    RadialCoordinatesHelper.FormatCoordinate(convertedLongitude, gps.LongitudeRef));
            }

            // Empty parts are filtered out so no blank lines appear. If every part is empty, the
            // result is an empty string.
            return string.Join(Environment.NewLine, new[] { altitude, latitude, longitude }.Where(x => !string.IsNullOrEmpty(x)));
        }
    }
}
