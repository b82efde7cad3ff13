/*
 * Gives a ToggleButton two optional behaviors through attached flags: when the tracked state says
 * its popup is open, ClosePopupOnSecondClick swallows the next left release, and
 * OpenContextMenuOnLeftMouseButtonClick opens its ContextMenu on an opening left release. Both
 * flags share one change callback, which adds the button to a static dictionary of tracked open
 * states, sets ClickMode.Release and hooks preview mouse and Unloaded handlers, or removes all of
 * that when a flag is cleared. Each left release flips the tracked state, and an Unloaded/Loaded
 * pair drops tracking and restores it as the button leaves and re-enters the tree.
 */
namespace Solvanex.UI.Behaviors
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    public static class ToggleButtonBehavior
    {
        #region Fields

        public static readonly DependencyProperty ClosePopupOnSecondClickProperty = DependencyProperty.RegisterAttached(
            "ClosePopupOnSecondClick", typeof(bool), typeof(ToggleButtonBehavior), new UIPropertyMetadata(false, OnDependencyPropertyChanged));

        public static readonly DependencyProperty OpenContextMenuOnLeftMouseButtonClickProperty = DependencyProperty.RegisterAttached(
            "OpenContextMenuOnLeftMouseButtonClick", typeof(bool), typeof(ToggleButtonBehavior), new UIPropertyMetadata(false, OnDependencyPropertyChanged));

        /// <summary>
        /// Tracks, for each enabled button, whether its popup is currently considered open; buttons
        /// stay in it until both properties are cleared or the button is unloaded.
        /// </summary>
        private static readonly IDictionary<ToggleButton, bool> PopupOpenStates = new Dictionary<ToggleButton, bool>();

        #endregion

        #region Other Methods

        public static bool GetClosePopupOnSecondClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(ClosePopupOnSecondClickProperty);
        }

        public static void SetClosePopupOnSecondClick(DependencyObject obj, bool value)
        {
            obj.SetValue(ClosePopupOnSecondClickProperty, value);
        }

        public static bool GetOpenContextMenuOnLeftMouseButtonClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(OpenContextMenuOnLeftMouseButtonClickProperty);
        }

        public static void SetOpenContextMenuOnLeftMouseButtonClick(DependencyObject obj, bool value)
        {
            obj.SetValue(OpenContextMenuOnLeftMouseButtonClickProperty, value);
        }

        private static void OnDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToggleButton toggleButton = d as ToggleButton;
            if (toggleButton == null)
            {
                return;
            }

            // Both flags route here, so the old and new values are those of whichever flag
            // changed.
            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;
            if (newValue == oldValue)
            {
                return;
            }

            if (newValue)
            {
                // The key check keeps a second flag turned on from registering the handlers twice.
                if (!PopupOpenStates.ContainsKey(toggleButton))
                {
                    // With Release, the click and toggle happen on mouse up, after the preview up
                    // handler below has had the chance to mark the release handled.
                    toggleButton.ClickMode = ClickMode.Release;

                    PopupOpenStates.Add(toggleButton, false);
                    RegisterToggleButtonEvents(toggleButton);
                }
            }
            else
            {
                // Clearing either flag removes the button entirely, even if the other flag is
                // still true; a pending Loaded re-registration is dropped as well.
                toggleButton.Loaded -= ToggleButtonOnLoaded;
                if (PopupOpenStates.ContainsKey(toggleButton))
                {
                    PopupOpenStates.Remove(toggleButton);
                    UnregisterToggleButtonEvents(toggleButton);
                }
            }
        }

        private static void RegisterToggleButtonEvents(ToggleButton toggleButton)
        {
            toggleButton.PreviewMouseLeftButtonDown += ToggleButtonOnPreviewMouseLeftButtonDown;
            toggleButton.PreviewMouseLeftButtonUp += ToggleButtonOnPreviewMouseLeftButtonUp;
            toggleButton.PreviewMouseRightButtonUp += ToggleButtonOnPreviewMouseRightButtonUp;
            toggleButton.Unloaded += ToggleButtonOnUnloaded;
        }

        private static void UnregisterToggleButtonEvents(ToggleButton toggleButton)
        {
            toggleButton.PreviewMouseLeftButtonDown -= ToggleButtonOnPreviewMouseLeftButtonDown;
            toggleButton.PreviewMouseLeftButtonUp -= ToggleButtonOnPreviewMouseLeftButtonUp;
            toggleButton.PreviewMouseRightButtonUp -= ToggleButtonOnPreviewMouseRightButtonUp;
            toggleButton.Unloaded -= ToggleButtonOnUnloaded;
        }

        private static void ToggleButtonOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var toggleButton = (ToggleButton)sender;
            bool popupOpen = PopupOpenStates[toggleButton];
            bool toggleButtonIsChecked = toggleButton.IsChecked.HasValue && toggleButton.IsChecked.Value;

            // If tracking says open but the button is no longer checked, something other than this
            // handler unchecked it, so tracking is reset and this click counts as an opening one.
            if (popupOpen && !toggleButtonIsChecked)
            {
                PopupOpenStates[toggleButton] = false;
            }
        }

        private static void ToggleButtonOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var toggleButton = (ToggleButton)sender;
            // Trace: the first release finds false and sets true; the next finds true, is
            // swallowed if ClosePopupOnSecondClick is on, and resets to false. Marking the preview
            // release handled keeps the button's own release handling, and with it the click, from
            // running, so any mouse capture is released here instead.
            if (PopupOpenStates[toggleButton])
            {
                if (GetClosePopupOnSecondClick(toggleButton))
                {
                    e.Handled = true;
                    if (toggleButton.IsMouseCaptured)
                    {
                        toggleButton.ReleaseMouseCapture();
                    }
                }
                PopupOpenStates[toggleButton] = false;
            }
            else
            {
                PopupOpenStates[toggleButton] = true;
            }

            // The menu opens only on a release that just set the state to open, and it is placed
            // against the button.
            if (GetOpenContextMenuOnLeftMouseButtonClick(toggleButton) && toggleButton.ContextMenu != null && PopupOpenStates[toggleButton])
            {
                toggleButton.ContextMenu.PlacementTarget = toggleButton;
                toggleButton.ContextMenu.IsOpen = true;
            }
        }

        private static void ToggleButtonOnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // With left-click opening on, right releases are swallowed before the button's own
            // handlers see them.
            if (!GetOpenContextMenuOnLeftMouseButtonClick((DependencyObject)sender))
            {
                return;
            }

            e.Handled = true;
        }

        private static void ToggleButtonOnUnloaded(object sender, RoutedEventArgs e)
        {
            var toggleButton = (ToggleButton)sender;
            // Unloading drops the state and the handlers, then waits for the next Loaded to
            // register again with the state reset to closed.
            if (PopupOpenStates.Remove(toggleButton))
            {
                UnregisterToggleButtonEvents(toggleButton);
                toggleButton.Loaded += ToggleButtonOnLoaded;
            }
        }

        private static void ToggleButtonOnLoaded(object sender, RoutedEventArgs e)
        {
            var toggleButton = (ToggleButton)sender;
            toggleButton.Loaded -= ToggleButtonOnLoaded;
            // The check avoids registering twice if a flag change re-registered the button in the
            // meantime.
            if (!PopupOpenStates.ContainsKey(toggleButton))
            {
                PopupOpenStates.Add(toggleButton, false);
                RegisterToggleButtonEvents(toggleButton);
            }
        }
        #endregion
    }
}
