/*
 * Flags the first and last children of any Panel through the nullable attached properties IsFirst
 * and IsLast, which styles can test. Any change of Activated on a Panel, including a change to
 * false, runs the marking at once if the panel is loaded, or else on its Loaded event. Marking
 * resets every child to false, then sets IsFirst on child zero and IsLast on the final child, so a
 * single child gets both flags. Children changed afterwards are not re-marked until the next run.
 */
namespace Solvanex.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    public static class SmartStyling
    {
        #region Fields

        public static readonly DependencyProperty ActivatedProperty = DependencyProperty.RegisterAttached(
            "Activated", typeof(bool), typeof(SmartStyling), new FrameworkPropertyMetadata(false, OnActivatedChanged));

        /// <summary>
        /// A child that was never marked reads null here, not false.
        /// </summary>
        public static readonly DependencyProperty IsFirstProperty = DependencyProperty.RegisterAttached(
            "IsFirst", typeof(bool?), typeof(SmartStyling), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IsLastProperty = DependencyProperty.RegisterAttached(
            "IsLast", typeof(bool?), typeof(SmartStyling), new FrameworkPropertyMetadata(null));

        #endregion

        #region Other Methods

        public static bool GetActivated(DependencyObject obj)
        {
            return (bool)obj.GetValue(ActivatedProperty);
        }

        public static void SetActivated(DependencyObject obj, bool value)
        {
            obj.SetValue(ActivatedProperty, value);
        }

        private static void OnActivatedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            Panel panel = sender as Panel;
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
            Panel panel = sender as Panel;

            // An empty panel is skipped and keeps its Loaded handler, so marking runs again on its
            // next load.
            if (panel != null && panel.Children != null && panel.Children.Count > 0)
            {
                // Clearing all flags first removes stale true values left over from an earlier
                // run.
                foreach (UIElement child in panel.Children)
                {
                    SetIsFirst(child, false);
                    SetIsLast(child, false);
                }

                SetIsFirst(panel.Children[0], true);
                SetIsLast(panel.Children[panel.Children.Count - 1], true);

                panel.Loaded -= OnPanelLoaded;
            }
        }

        public static bool? GetIsFirst(DependencyObject obj)
        {
            return (bool?)obj.GetValue(IsFirstProperty);
        }

        public static void SetIsFirst(DependencyObject obj, bool? value)
        {
            obj.SetValue(IsFirstProperty, value);
        }

        public static bool? GetIsLast(DependencyObject obj)
        {
            return (bool?)obj.GetValue(IsLastProperty);
        }

        public static void SetIsLast(DependencyObject obj, bool? value)
        {
            obj.SetValue(IsLastProperty, value);
        }
        #endregion
    }
}
