/*
 * Wraps a double in a track object for WPF binding, keeping a Value dependency property and the
 * inherited ObjectValue in step through a change callback. Each constructor reduces its input to a
 * double and falls back to zero when the input is not a boxed double. The explicit conversions and
 * the tolerant Equals read that double back.
 */
using System;
using System.Windows;


namespace PelveNex.UI
{
    public class LANDEZATrackValue : LANDEZATrackObject
    {
        public LANDEZATrackValue() : base()
        {
        }

        public LANDEZATrackValue(double i_val, bool i_bTracking, TrackValueStatus i_status)
            : base(i_val, i_bTracking, i_status) 
        {
            Value = i_val;
        }

        public LANDEZATrackValue(LANDEZATrackValue i_copy)
            : base(i_copy)
        {
            Value = i_copy.Value;
        }

        public LANDEZATrackValue(LANDEZATrackObject i_obj)
            : base(i_obj) 
        {
            // Unboxing needs an exact double, so a boxed int 5 throws InvalidCastException and
            // gives 0. A null ObjectValue leaves Value at its 0.0 default.
            if (i_obj != null && i_obj.ObjectValue != null)
            {
                try
                {
                    Value = (double)i_obj.ObjectValue;
                }
                catch (InvalidCastException)
                {
                    Value = 0;
                }
            }
        }

        public LANDEZATrackValue(object i_obj, bool i_bTracking, TrackValueStatus i_status)
            : base(i_obj, i_bTracking, i_status)
        {
            // Only an exact double is taken; a float 1.5f or an int gives 0.
            if (i_obj != null && i_obj.GetType() == typeof(double))
                Value = (double)i_obj;
            else
                Value = 0;
        }

        #region Dependancy properties
        /// <summary>
        /// Default 0.0; the callback copies each change into ObjectValue.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
                DependencyProperty.Register("Value", typeof(double), typeof(LANDEZATrackValue),
                                            new PropertyMetadata(0.0, new PropertyChangedCallback(OnChangeDoubleValue)));
        #endregion
 
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static explicit operator double(LANDEZATrackValue v)
        {
            return v.Value;
        }

        public static explicit operator float(LANDEZATrackValue v)
        {
            return (float)v.Value;
        }

        /// <summary>
        /// Any argument that is not a LANDEZATrackValue gives false. Otherwise it returns true when
        /// base equality holds, or when the values differ by at most 0.0001; for example, 1.00005
        /// against 1.0 counts as equal.
        /// </summary>
        public bool Equals(object i_obj)
        {
            LANDEZATrackValue obj = i_obj as LANDEZATrackValue;
            if (obj == null)
                return false;
            if (base.Equals(i_obj))
                return true;
            if (Math.Abs(Value - obj.Value) > 0.0001)
                return false;
            return true;
        }

        /// <summary>
        /// WPF calls this only when the effective value changes, so setting Value to 0.0 on a fresh
        /// instance leaves ObjectValue as the base constructor set it.
        /// </summary>
        private static void OnChangeDoubleValue(DependencyObject d,
                                                DependencyPropertyChangedEventArgs e)
        {
            LANDEZATrackObject track = d as LANDEZATrackObject;
            if (track == null)
                return;
            track.ObjectValue = (double)e.NewValue;
        }
    }

}
