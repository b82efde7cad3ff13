/*
 * Copies one Thickness value onto the Margin of every FrameworkElement child of a StackPanel, set
 * through the Padding attached property. A change applies at once on a loaded panel or otherwise
 * waits for its Loaded event; margins are written only then, so children added afterwards keep
 * their own margins. Each child receives the left and top padding, while the trailing side along
 * the stacking direction goes only to the last child, so the gap between neighbours comes from the
 * left or top value alone.
 */
namespace Solvanex.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Enables setting padding to a panel's children (like a StackPanel) using a single Padding Dependency Property.
    /// </summary>
    public static class SmartPadding
    {
        #region Fields

        public static readonly DependencyProperty PaddingProperty = DependencyProperty.RegisterAttached(
            "Padding", typeof(Thickness), typeof(SmartPadding), new UIPropertyMetadata(default(Thickness), PaddingChangedCallback));

        #endregion

        #region Other Methods

        public static Thickness GetPadding(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(PaddingProperty);
        }

        public static void SetPadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(PaddingProperty, value);
        }

        private static void PaddingChangedCallback(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Panels other than StackPanel are ignored, because the margin rule depends on
            // Orientation.
            StackPanel panel = sender as StackPanel;

            if (panel != null)
            {
                if (panel.IsLoaded)
                {
                    OnPanelLoaded(panel, null);
                }
                else
                {
                    panel.Loaded += OnPanelLoaded;
                }
            }
        }

        private static void OnPanelLoaded(object sender, RoutedEventArgs e)
        {
            StackPanel panel = sender as StackPanel;
            var padding = GetPadding(panel);

            int count = panel.Children.Count;

            for (int i = 0; i < count; ++i)
            {
                var child = panel.Children[i] as FrameworkElement;

                if (child != null)
                {
                    double right, bottom;

                    if (panel.Orientation == Orientation.Horizontal)
                    {
                        bottom = padding.Bottom;
                        // Example: a horizontal panel with three children and padding (4,2,6,8)
                        // gives the first two children margin (4,2,0,8) and the last (4,2,6,8); a
                        // vertical panel would instead give the first two (4,2,6,0).
                        right = (i == (count - 1)) ? padding.Right : 0;
                    }
                    else
                    {
                        bottom = (i == (count - 1)) ? padding.Bottom : 0;
                        right = padding.Right;
                    }

                    child.Margin = new Thickness(
                        padding.Left,
                        padding.Top,
                        right,
                        bottom);
                }
            }

            // Detaching keeps a later reload from reapplying the margins; it does nothing harmful
            // when this method was called directly with null arguments.
            panel.Loaded -= OnPanelLoaded;
        }
        #endregion
    }
}
