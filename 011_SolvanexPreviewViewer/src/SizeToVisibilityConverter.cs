/*
 * Multi-binding converter that shows an element only when a measured width and height match an
 * expected Size.
 */
namespace Solvanex.Preview.Viewer
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using PelveNex.Helpers;

    public class SizeToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // When there are not exactly three values, or any value is unset, the result is
            // Visible.
            if (values.Length != 3 || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue || values[2] == DependencyProperty.UnsetValue)
            {
                return Visibility.Visible;
            }

            // Values 0 and 1 must be doubles and value 2 a Size. For example, 799.6 by 600.2
            // rounds to 800 by 600, which MathHelper.IsEqualTo then compares with 1 as its third
            // argument.
            var actualSize = new Size(Math.Round((double)values[0]), Math.Round((double)values[1]));
            var expectedSize = (Size)values[2];

            return MathHelper.IsEqualTo(actualSize.Width, expectedSize.Width, 1) && MathHelper.IsEqualTo(actualSize.Height, expectedSize.Height, 1) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only: binding back always throws.
            throw new NotSupportedException();
        }
    }
}
