// Written for the import tab's tree column (ImportTabItem.xaml): ImportTabViewModel.TabWidth is a
// width in pixels, which WPF turns into a column's GridLength one way only; the splitter's drags
// come back through ConvertBack.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Converters
{
    public class PixelsToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new GridLength((double)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((GridLength)value).Value;
        }
    }
}
