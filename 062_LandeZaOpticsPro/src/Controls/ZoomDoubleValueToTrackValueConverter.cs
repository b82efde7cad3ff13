/*
 * Passes a double through unchanged in both directions, as the scalar step that
 * ZoomTrackValueToTrackValueConverter runs on a track value's Value. Both directions accept only
 * double as the target type. Convert catches every failure and returns null, while ConvertBack
 * lets its exceptions reach the caller.
 */
namespace LandeZa.OpticsPro.Controls
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using PelveNex.UI;

    /// <summary>
    /// Converter from double to value track
    /// </summary>
    public class ZoomDoubleValueToTrackValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // This throw is caught below, so a wrong target type gives the binding null rather
                // than an exception.
                if (targetType != typeof(double))
                {
                    throw new InvalidCastException("ZoomValueToTrackValueConverter.Convert");
                }

                var previousValue = (double)value;
                var newValue = previousValue;
                
                return newValue;
            }
            catch (Exception e)
            {
                var message = e.Message;
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(double))
            {
                throw new InvalidCastException("ZoomValueToTrackValueConverter.ConvertBack");
            }

            // A non-double value throws InvalidCastException to the caller here, unlike Convert.
            var previousValue = (double)value;
            var newValue = previousValue;
            
            return newValue;
        }
    }
}
