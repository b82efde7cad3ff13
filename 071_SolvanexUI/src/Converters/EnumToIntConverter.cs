/*
 * Converts an enum to its int value and back, where the back-conversion needs the enum Type as the
 * parameter.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Solvanex.UI.Converters
{
    [ValueConversion(typeof(Enum), typeof(int))]
    public class EnumToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum result = null;
            var enumType = parameter as Type;
            // Without a Type parameter the result is null; Enum.Parse accepts numeric text, so 2
            // becomes the member whose value is 2.
            if (enumType != null)
            {
                result = (Enum)Enum.Parse(enumType, value.ToString());
            }
            return result;
        }
    }
}
