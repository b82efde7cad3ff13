/*
 * Reports whether the bound value equals the converter parameter, and writes that parameter back
 * when set to true.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Solvanex.UI.Converters
{
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // False returns Binding.DoNothing, so deselecting one option leaves the value chosen
            // by another in place.
            if (!((bool)value))
            {
                return Binding.DoNothing;
            }

            return parameter;
        }
    }
}
