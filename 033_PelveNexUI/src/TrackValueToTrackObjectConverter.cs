/*
 * Two IValueConverter classes for bindings between LANDEZATrackObject and LANDEZATrackValue, the
 * second being the first with its directions swapped.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Markup;

namespace PelveNex.UI
{
    /// <summary>
    /// Convert passes the value through unchanged. ConvertBack wraps any track object in a
    /// LANDEZATrackValue; any other input gives UnsetValue, so the binding leaves its source
    /// untouched.
    /// </summary>
    public class TrackValueToTrackObjectConverter : IValueConverter
    {
        #region IValueConverter Members

        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A track object whose ObjectValue is not a boxed double becomes a LANDEZATrackValue
            // with Value 0, through that constructor's cast fallback.
            LANDEZATrackObject track = value as LANDEZATrackObject;
            if (track == null)
                return DependencyProperty.UnsetValue;
            return new LANDEZATrackValue(track);
        }

        #endregion
    }

    public class TrackObjectToTrackValueConverter : TrackValueToTrackObjectConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The base. calls reach the parent's own implementations, not these overrides, so the swap
        /// does not recurse: Convert wraps into LANDEZATrackValue and ConvertBack passes the value
        /// through.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.Convert(value, targetType, parameter, culture);
        }

        #endregion
    }

}
