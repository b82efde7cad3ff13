/*
 * Multi-binding converter that yields Visible or Collapsed, leaving the combining of the bound
 * values to a shared BooleanMultiplicationConverter whose result is read as a bool.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PelveNex.UI
{
    public class MultiBooleanToVisibityConverter : IMultiValueConverter
    {
        public virtual object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if that converter returns anything but a bool, such as
            // null.
            return (bool)s_boolConv.Convert(values, targetType, parameter, culture) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private static readonly Solvanex.UI.Converters.BooleanMultiplicationConverter s_boolConv = new Solvanex.UI.Converters.BooleanMultiplicationConverter();
    }
}
