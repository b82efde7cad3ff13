/*
 * Maps a bool to Visible or Hidden, so a false value keeps the element's layout space, and maps
 * back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Solvanex.UI.Converters
{
    public class BooleanToHiddenVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws on the cast.
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Visibility)value == Visibility.Visible;
        }
    }
}
