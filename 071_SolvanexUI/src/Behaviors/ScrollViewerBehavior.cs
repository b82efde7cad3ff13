/*
 * Makes a ScrollViewer's vertical position settable, and so animatable, through the VerticalOffset
 * attached property; each change is forwarded to ScrollToVerticalOffset, since the ScrollViewer's
 * own VerticalOffset is read-only. The second property only stores a DoubleAnimation per viewer
 * and has no change handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Solvanex.UI.Behaviors
{
    public class ScrollViewerBehavior
    {
        /// <summary>
        /// The callback runs only when the value changes, so setting 0 on a viewer that still holds
        /// the default does not scroll it.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(ScrollViewerBehavior), new UIPropertyMetadata(0.0, OnVerticalOffsetChanged));


        public static readonly DependencyProperty VerticalAnimationProperty =
            DependencyProperty.RegisterAttached("DoubleAnimation", typeof(DoubleAnimation), typeof(ScrollViewerBehavior), new UIPropertyMetadata(null));

        public static void SetVerticalOffset(FrameworkElement target, double value)
        {
            target.SetValue(VerticalOffsetProperty, value);
        }

        public static double GetVerticalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(VerticalOffsetProperty);
        }

        public static void SetVerticalAnimation(ScrollViewer scrollViewer, DoubleAnimation animation)
        {
            scrollViewer.SetValue(VerticalAnimationProperty, animation);
        }

        public static DoubleAnimation GetVerticalAnimation(ScrollViewer scrollViewer)
        {
            return (DoubleAnimation)scrollViewer.GetValue(VerticalAnimationProperty);
        }


        private static void OnVerticalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Elements other than ScrollViewer accept the value but are not scrolled.
            var scrollViewer = target as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset((double) e.NewValue);
            }
        }
    }
}
