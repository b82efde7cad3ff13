/*
 * Defines an attached IsHighlighted flag, false by default, that any DependencyObject can carry;
 * it has no change callback, so it takes effect only where styles or other code read it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.UI.Behaviors
{
    public class HighlightedControl : DependencyObject
    {
        public static readonly DependencyProperty IsHighlightedProperty;

        static HighlightedControl()
        {
            var data = new FrameworkPropertyMetadata(false);
            IsHighlightedProperty = DependencyProperty.RegisterAttached("IsHighlighted", typeof(bool), typeof(HighlightedControl), data);
        }

        public static bool GetIsHighlighted(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsHighlightedProperty);
        }

        public static void SetIsHighlighted(DependencyObject obj, bool value)
        {
            obj.SetValue(IsHighlightedProperty, value);
        }
    }
}
