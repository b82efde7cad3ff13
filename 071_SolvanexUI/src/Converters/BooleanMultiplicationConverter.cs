/*
 * Combines multi-binding values with a logical AND; conversion back is not supported.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;

namespace Solvanex.UI.Converters
{
    public class BooleanMultiplicationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-bool value, such as an unset binding, counts as false, and an empty array
            // gives true.
            return values.All(x => x is bool && (bool)x);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
