using System.Windows;

namespace Solvanex.Correction.Common.Analytics
{
    /// <summary>
    /// Attaches to a palette control the description of the analytics event its use sends.
    /// </summary>
    public static class FeatureTracker
    {
        public static readonly DependencyProperty FeatureTrackingProperty = DependencyProperty.RegisterAttached("FeatureTracking", typeof(FeatureTracking), typeof(FeatureTracker), new PropertyMetadata(null));

        public static FeatureTracking GetFeatureTracking(DependencyObject element)
        {
            return (FeatureTracking)element.GetValue(FeatureTrackingProperty);
        }

        public static void SetFeatureTracking(DependencyObject element, FeatureTracking value)
        {
            element.SetValue(FeatureTrackingProperty, value);
        }
    }

    /// <summary>
    /// Which uses of the control send the event.
    /// </summary>
    public enum FeatureTrackingEventBehavior
    {
        /// <summary>
        /// A value the user accepts (end of a slider drag) and a value reverted to its default.
        /// </summary>
        AcceptAndRevert
    }

    /// <summary>
    /// The analytics event of a palette control: its category and action, and when it is sent.
    /// </summary>
    public class FeatureTracking
    {
        public FeatureTrackingEventBehavior EventBehavior { get; set; }

        public string Category { get; set; }

        public string Action { get; set; }
    }
}
