/*
 * Picks one of two brushes for a WPF binding from a boolean: true gives the internal brush and
 * false gives the external one. Any value that is not a bool throws ArgumentException. Both
 * brushes are fixed when the converter is built, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Solvanex.Preview.Viewer.Converters
{
    public class HasDopRatingToColorConverter : IValueConverter
    {
        private readonly SolidColorBrush internalRatingColor;
        private readonly SolidColorBrush externalRatingColor;

        /// <summary>
        /// Reads the internal brush from the application resources, so Application.Current must
        /// exist when this runs. The external brush is a fixed opaque colour with alpha 255.
        /// </summary>
        public HasDopRatingToColorConverter():this (
            internalRatingColor: (SolidColorBrush)Application.Current.Resources["DefaultTextColorBrush"],
            externalRatingColor:  new SolidColorBrush(Color.FromArgb(255, 232, 195, 6)))
        {

        }

        internal HasDopRatingToColorConverter(SolidColorBrush internalRatingColor, SolidColorBrush externalRatingColor)
        {
            this.externalRatingColor = externalRatingColor;
            this.internalRatingColor = internalRatingColor;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
            {
                throw new ArgumentException("value");
            }
            if (!((bool)value))
            {
                return this.externalRatingColor;
            }
            else
            {
                return this.internalRatingColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
