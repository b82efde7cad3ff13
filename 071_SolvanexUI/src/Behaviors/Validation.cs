/*
 * Declares an attached HasError flag, false by default and with no change callback, that code can
 * set on any DependencyObject for styles to read.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Solvanex.UI.Behaviors
{
    public static class Validation
    {
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.RegisterAttached("HasError", typeof(bool), typeof(Validation), new FrameworkPropertyMetadata(false));

        public static bool GetHasError(DependencyObject obj)
        {
            return (bool)obj.GetValue(HasErrorProperty);
        }

        public static void SetHasError(DependencyObject obj, bool value)
        {
            obj.SetValue(HasErrorProperty, value);
        }
    }
}
