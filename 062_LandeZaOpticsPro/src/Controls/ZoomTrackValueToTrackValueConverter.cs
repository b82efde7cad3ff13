/*
 * Converts a LANDEZATrackValue by sending only its Value through the inner double converter and
 * building a new track value that copies Status and Tracking from the source. The source instance
 * is never modified. Both directions reject any target type other than LANDEZATrackValue. For
 * input that is not a track value, Convert returns null, while ConvertBack throws.
 */
namespace LandeZa.OpticsPro.Controls
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using PelveNex.UI;

    /// <summary>
    /// Converter from a LANDEZATrackValue to a LANDEZATrackValue with conversion between percentage and zoom factor
    /// </summary>
    public class ZoomTrackValueToTrackValueConverter : IValueConverter
    {
        /// <summary>
        /// The inner converter keeps no state, so this one instance serves every call in both
        /// directions.
        /// </summary>
        private readonly ZoomDoubleValueToTrackValueConverter converter = new ZoomDoubleValueToTrackValueConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(LANDEZATrackValue))
            {
                throw new InvalidCastException("ZoomValueToTrackValueConverter.Convert");
            }

            if (!(value is LANDEZATrackValue landezaTrackValueSource))
            {
                return null;
            }

            // The inner call is asked for a double and returns the value unchanged; if it returned
            // null instead, this unboxing would throw.
            var previousValue = (double)converter.Convert(landezaTrackValueSource.Value, typeof(double), parameter, culture);
            // A fresh object is returned, so the bound source keeps its own instance and values.
            var newValue = new LANDEZATrackValue { Status = landezaTrackValueSource.Status, Tracking = landezaTrackValueSource.Tracking, Value = previousValue };
            return newValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(LANDEZATrackValue))
            {
                throw new InvalidCastException("ZoomValueToTrackValueConverter.ConvertBack");
            }

            // Unlike Convert, input that is not a track value is an error here rather than a null
            // result.
            if (!(value is LANDEZATrackValue landezaTrackValueSource))
            {
                throw new InvalidCastException("ZoomValueToTrackValueConverter.ConvertBack");
            }

            var previousValue = (double)converter.ConvertBack(landezaTrackValueSource.Value, typeof(double), parameter, culture);
            var newValue = new LANDEZATrackValue { Status = landezaTrackValueSource.Status, Tracking = landezaTrackValueSource.Tracking, Value = previousValue };
            
            return newValue;
        }
    }
}
