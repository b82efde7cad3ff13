/*
 * Negates a bool in both directions, so a two-way binding can display and write back the inverse
 * of a flag; null or non-bool input throws.
 */
using System;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Activation.Converters
{
    public class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return !((bool)value);
        }
    }
}
