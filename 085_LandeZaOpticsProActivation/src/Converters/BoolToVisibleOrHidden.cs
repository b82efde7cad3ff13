/*
 * One-way WPF converter that maps true to Visible and false to Hidden, so a hidden element still
 * keeps its place in the layout.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Activation.Converters
{
    public class BoolToVisibleOrHidden : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Null or non-bool input throws on the unboxing cast.
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
