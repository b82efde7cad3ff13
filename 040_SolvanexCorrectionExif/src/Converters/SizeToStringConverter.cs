/*
 * Shows a WPF Size as width x height with no decimals. It leaves the target unchanged for null and
 * shows nothing unless both sides are positive.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Solvanex.Correction.Exif.Converters
{
    #region Usings

    #endregion

    public class SizeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            var size = (Size)value;
            // The negated comparisons also treat NaN as not positive, so a NaN side gives an empty
            // string.
            if (!(size.Width > 0) || !(size.Height > 0))
            {
                return string.Empty;
            }

            // For example, 1920.4 by 1080 gives 1920x1080, because the 0 format rounds each side
            // to a whole number.
            return string.Format("{0:0}x{1:0}", size.Width, size.Height);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
