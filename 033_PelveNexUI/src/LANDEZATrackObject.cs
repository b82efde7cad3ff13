namespace PelveNex.UI
{
    using System.Windows;

    /// <summary>
    /// Wraps a value together with its tracking flag and status so that they can be observed together,
    /// as a plain value or an enum cannot be observed on its own.
    /// </summary>
    public class LANDEZATrackObject : DependencyObject
    {
        /// <summary>
        /// All three values are dependency properties so bindings are notified when any of them
        /// changes.
        /// </summary>
        public static readonly DependencyProperty ObjectValueProperty =
            DependencyProperty.Register("ObjectValue", typeof(object), typeof(LANDEZATrackObject), new PropertyMetadata(null));

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(TrackValueStatus), typeof(LANDEZATrackObject), new PropertyMetadata(TrackValueStatus.Valid));

        public static readonly DependencyProperty TrackingProperty =
             DependencyProperty.Register("Tracking", typeof(bool), typeof(LANDEZATrackObject), new PropertyMetadata(false));

        public LANDEZATrackObject()
        {
        }

        /// <summary>
        /// Create with a value, a tracking flag and a status
        /// </summary>
        /// <param name="i_val">the value</param>
        /// <param name="i_bTracking">true if tracking</param>
        /// <param name="i_status">the status</param>
        public LANDEZATrackObject(object i_val, bool i_bTracking, TrackValueStatus i_status)
        {
            this.ObjectValue = i_val;
            this.Tracking = i_bTracking;
            this.Status = i_status;
        }

        /// <summary>
        /// Create by copy
        /// </summary>
        /// <param name="i_copy">the instance to copy</param>
        public LANDEZATrackObject(LANDEZATrackObject i_copy)
        {
            this.ObjectValue = i_copy.ObjectValue;
            this.Tracking = i_copy.Tracking;
            this.Status = i_copy.Status;
        }

        /// <summary>
        /// the tracked value
        /// </summary>
        public object ObjectValue
        {
            get { return this.GetValue(LANDEZATrackObject.ObjectValueProperty); }
            set { this.SetValue(LANDEZATrackObject.ObjectValueProperty, value); }
        }

        /// <summary>
        /// the status linked to the tracking. It is really useful for the animation experts
        /// as they will be informed if the value was dynamically changed or not.
        /// </summary>
        public TrackValueStatus Status
        {
            get { return (TrackValueStatus)this.GetValue(LANDEZATrackObject.StatusProperty); }
            set { this.SetValue(LANDEZATrackObject.StatusProperty, value); }
        }

        /// <summary>
        /// true if no value animation
        /// </summary>
        public bool Tracking
        {
            get { return (bool)this.GetValue(LANDEZATrackObject.TrackingProperty); }
            set { this.SetValue(LANDEZATrackObject.TrackingProperty, value); }
        }

        /// <summary>
        /// supplement for equals operator
        /// </summary>
        /// <param name="i_obj">the object to compare</param>
        /// <returns>true if equal</returns>
        public bool Equals(object i_obj)
        {
            LANDEZATrackObject objCmp = i_obj as LANDEZATrackObject;
            if (objCmp == null)
            {
                return false;
            }

            // Reference equality short-circuits before field comparison.
            if (base.Equals(i_obj) == true)
            {
                return true;
            }

            if (this.Tracking != objCmp.Tracking)
            {
                return false;
            }

            if (this.Status != objCmp.Status)
            {
                return false;
            }

            // Two null values compare equal; a null value never equals a non-null one.
            if (this.ObjectValue == null)
            {
                return objCmp.ObjectValue == null;
            }

            if (this.ObjectValue.Equals(objCmp.ObjectValue) == false)
            {
                return false;
            }

            return true;
        }
    }
}
