/*
 * Maps a TrackValueStatus to a bool for WPF binding: true only for Undetermined, false for every
 * other status.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelveNex.UI.Controls
{
    public class ConvertStatusToUndetermined : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                TrackValueStatus CV = (TrackValueStatus)value;
                if (CV == TrackValueStatus.Undetermined)
                {
                    return true;
                }
                return false;
            }
            catch (InvalidCastException)
            {
                // A value that fails the unboxing cast reads as not undetermined instead of
                // breaking the binding.
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always throws, so this converter only works in one-way bindings.
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
