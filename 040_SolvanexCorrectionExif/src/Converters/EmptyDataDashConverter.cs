/*
 * Passes a bound value through unchanged unless it is null or its ToString() gives an empty
 * string. In that case a dash is shown instead. Converting back is not supported.
 */
#region Usings

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace Solvanex.Correction.Exif.Converters
{
    #region Usings

    #endregion

    public class EmptyDataDashConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value?.ToString()))
            {
                return "―";
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
