/*
 * Doubles every underscore in a bound string so WPF shows it literally instead of treating it as
 * an access-key marker, e.g. "File_1" becomes "File__1"; null passes through as null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Solvanex.UI.Converters
{
    public class DisableAcceleratorKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            return ((string)value).Replace("_", "__");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
