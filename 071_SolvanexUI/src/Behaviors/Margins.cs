using System.Windows;

namespace Solvanex.UI.Behaviors
{
    /// <summary>
    /// Inner margin kept as a property that templates can bind to; the default is a zero thickness
    /// on every side.
    /// </summary>
    public class Margins : DependencyObject
    {
        /// <summary>
        /// Gets the inner margin for the specified framework element
        /// </summary>
        public static Thickness GetInnerMargin(UIElement element)
        {
            return (Thickness)element.GetValue(InnerMarginProperty);
        }

        /// <summary>
        /// Sets the inner margin for the specified framework element
        /// </summary>
        public static void SetInnerMargin(UIElement element, Thickness value)
        {
            element.SetValue(InnerMarginProperty, value);
        }

        /// <summary>
        /// Gets or sets the inner margin for the control, a dependency property.
        /// </summary>
        public static readonly DependencyProperty InnerMarginProperty = DependencyProperty.Register("InnerMargin",
            typeof(Thickness), typeof(Margins), new FrameworkPropertyMetadata(new Thickness(0)));
    }
}
