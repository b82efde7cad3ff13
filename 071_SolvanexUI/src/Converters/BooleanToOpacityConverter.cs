/*
 * Maps a bool to an opacity: true gives the number in the converter parameter, or 1 without one,
 * and false gives 0.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using PelveNex.Helpers;

namespace Solvanex.UI.Converters
{
    public class BooleanToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var toOpacity = parameter != null ? System.Convert.ToDouble(parameter) : 1;
            return (bool)value ? toOpacity : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var toOpacity = parameter != null ? System.Convert.ToDouble(parameter) : 1;
            // Back-conversion compares the opacity with that same target through
            // MathHelper.IsEqualTo; any other value, 0 included, gives false.
            return MathHelper.IsEqualTo((double)value, toOpacity);
        }
    }
}
