/*
 * Picks a raw or RGB format icon for a nullable boolean from a WPF binding: true gives the raw
 * icon and false gives the RGB icon. Both images are static and load on first use.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.Exif.Converters
{
    public class FormatToIconConverter : IValueConverter
    {
        #region images
        private static readonly Lazy<ImageSource> FormatRaw =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/format-raw.png"))
                );

        private static readonly Lazy<ImageSource> FormatRgb =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/format-rgb.png"))
                );
        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast expects null or a boxed bool; a value of any other type throws
            // InvalidCastException.
            var b = (bool?)value;

            // Unlike the other icon converters here, a null source returns null and so clears the
            // image, instead of returning Binding.DoNothing.
            if (!b.HasValue)
                return null;

            return (!b.Value) ? FormatRgb.Value : FormatRaw.Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
