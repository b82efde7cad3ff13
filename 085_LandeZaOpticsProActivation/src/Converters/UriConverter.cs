/*
 * Converts a bound string into a Uri for one-way WPF bindings.
 */
using System;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Activation.Converters
{
    public class UriConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var mediaString = value as string;
            // Null and every non-string value, including an existing Uri, are rejected with
            // ArgumentException.
            if (!(value is string))
            {
                throw new ArgumentException("Invalid type");
            }
            // Uri's string constructor throws if the text is not a valid absolute URI.
            return new Uri(mediaString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
