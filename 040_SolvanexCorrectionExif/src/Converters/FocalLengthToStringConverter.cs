#region Usings

using System;
using System.Globalization;
using System.Windows.Data;
using PelveNex.Helpers;

#endregion

namespace Solvanex.Correction.Exif.Converters
{
    /// <summary>
    /// The focal length of the full-screen viewer's EXIF bar (011 names this converter beside the
    /// aperture one) in millimetres, e.g. 50 gives "50 mm" and 4.5 gives "4.5 mm"; a missing or
    /// zero length is a dash, as ApertureToStringConverter does.
    /// </summary>
    public class FocalLengthToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var focalLength = (double?)value;
            if (!focalLength.HasValue || !MathHelper.IsDifferentThan(focalLength.Value, 0, 0.0001))
            {
                return "―";
            }

            return string.Format("{0:0.#} mm", focalLength.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
