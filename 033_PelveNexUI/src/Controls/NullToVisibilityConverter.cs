using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelveNex.UI.Controls
{
    /// <summary>
    /// Converts a null value to a collapsed visibility, any other value to visible
    /// </summary>
    public class NullToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// See IValueConverter.Convert
        /// </summary>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // If value is null, collapse, else shows.
            return ((value == null) ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// See IValueConverter.ConvertBack
        /// </summary>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // One-way only; a two-way binding that uses this converter throws.
            throw new InvalidCastException("NullToVisibilityConverter.ConvertBack not implemented");
        }
        #endregion
    }
}
