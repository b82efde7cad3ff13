/*
 * Reports whether an enum value has the flag given as the converter parameter.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Solvanex.UI.Converters
{
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumFlagToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((Enum)value).HasFlag((Enum)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking leaves the source unchanged through Binding.DoNothing; checking writes
            // back the parameter flag alone, not combined with other set flags.
            if (!((bool)value))
            {
                return Binding.DoNothing;
            }

            return parameter;
        }
    }
}
