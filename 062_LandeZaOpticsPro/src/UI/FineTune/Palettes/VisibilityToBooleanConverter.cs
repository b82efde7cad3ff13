// Written for the build: the palette menu item (PaletteMenuItem.cs) binds its check mark to the
// palette's Visibility through this converter, which no file defines.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    /// <summary>
    /// Visible gives true; Hidden, Collapsed and any other value give false. Back: true gives
    /// Visible, anything else Collapsed.
    /// </summary>
    public class VisibilityToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
