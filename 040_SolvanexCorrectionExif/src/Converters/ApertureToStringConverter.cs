/*
 * Turns a nullable double aperture into display text for WPF bindings. A dash is shown when there
 * is no value or when MathHelper.IsDifferentThan(value, 0, 0.0001) is false; otherwise the result
 * is an f-number with one decimal.
 */
#region Usings

using System;
using System.Globalization;
using System.Windows.Data;
using PelveNex.Helpers;

#endregion

namespace Solvanex.Correction.Exif.Converters
{
    #region Usings

    #endregion

    public class ApertureToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var aperture = (double?)value;
            if (!aperture.HasValue || !MathHelper.IsDifferentThan(aperture.Value, 0, 0.0001))
            {
                return "―";
            }

            // For example, 4 becomes ƒ/4.0. No culture is passed, so the decimal separator comes
            // from the current thread culture, not the culture argument.
            return string.Format("ƒ/{0:0.0}", aperture.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
