/*
 * Adds two attached behaviors for Popup. ClosesOnInput creates, for each popup, a context kept in
 * a static dictionary; the context listens to the application's main window and closes the popup
 * on the next key press there. For popups with StaysOpen set, it also closes on mouse presses in
 * the main window and on those reported by the main window service. Placement set to RightBottom
 * attaches a custom placement callback that lines the popup's right edge up with the target's
 * right edge, just below it. An Unloaded/Loaded pair removes that callback while the popup is
 * unloaded and restores it on load. The main window service is looked up once, when the type is
 * initialized.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Extensibility;
using Solvanex.UI.Helpers;

namespace Solvanex.UI.Behaviors
{
    public class PopupBehavior
    {

        private static readonly Dictionary<Popup, PopupTopLevelKeyDownContext> TopLevelPopupKeyDownAssociations =
            new Dictionary<Popup, PopupTopLevelKeyDownContext>();

        public static readonly DependencyProperty ClosesOnInputProperty = DependencyProperty
            .RegisterAttached("ClosesOnInput", typeof(bool), typeof(PopupBehavior),
                new UIPropertyMetadata(false, OnClosesOnInputChanged));

        public static bool GetClosesOnInput(DependencyObject obj)
        {
            return (bool)obj.GetValue(ClosesOnInputProperty);
        }

        public static void SetClosesOnInput(DependencyObject obj, bool value)
        {
            obj.SetValue(ClosesOnInputProperty, value);
        }

        public static readonly DependencyProperty PlacementProperty = DependencyProperty
            .RegisterAttached("Placement", typeof(PlacementModeEx), typeof(PopupBehavior),
                new UIPropertyMetadata(PlacementModeEx.Default, OnPlacementChanged));

        static readonly IMainWindowService MainWindowService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IMainWindowService>();

        public static PlacementModeEx GetPlacement(DependencyObject obj)
        {
            return (PlacementModeEx)obj.GetValue(PlacementProperty);
        }

        public static void SetPlacement(DependencyObject obj, PlacementModeEx value)
        {
            obj.SetValue(PlacementProperty, value);
        }

        /// <summary>
        /// On a false-to-true change this builds a context, initializes it, stores it by control
        /// and hooks Unloaded; on true-to-false it releases and removes the stored context. depObj
        /// must be a T, or the cast throws.
        /// </summary>
        internal static void Attach<T, U>(DependencyObject depObj, DependencyPropertyChangedEventArgs e, Dictionary<T, U> dict) where T : FrameworkElement where U : TopLevelContext<T>, new()
        {
            var control = (T)depObj;
            var newValue = (bool)e.NewValue;
            var oldValue = (bool)e.OldValue;
            if (newValue && !oldValue)
            {
                var context = new U { Control = control };
                context.Init();

                dict[control] = context;

                RoutedEventHandler onUnloaded = null;
                onUnloaded = (sender, eventArgs) =>
                {
                    var popup = sender as Popup;
                    if (popup == null)
                        return;

                    T t = (T)sender;
                    U current;
                    // The reference check makes an Unloaded handler from an earlier attach release
                    // only its own context, never one stored by a later attach on the same
                    // control.
                    if (dict.TryGetValue(t, out current) && ReferenceEquals(current, context))
                    {
                        current.Release();
                        dict.Remove(t);
                    }
                    // The handler removes itself after running for a popup, so this path releases
                    // a given context at most once.
                    control.Unloaded -= onUnloaded;
                };
                control.Unloaded += onUnloaded;
            }
            else if (!newValue && oldValue)
            {
                U existing;
                if (dict.TryGetValue(control, out existing))
                {
                    existing.Release();
                    dict.Remove(control);
                }
            }
        }

        /// <summary>
        /// Positions are relative to the target's top-left corner. With a 200x30 target, a 120x80
        /// popup and a zero offset, x = 200 - 120 = 80 and y = 30, so the popup's right edge meets
        /// the target's right edge and its top sits on the target's bottom. WPF only calls this
        /// callback when the popup's Placement is Custom.
        /// </summary>
        private static CustomPopupPlacement[] RightBottomCustomPopupPlacementCallback(Size popupSize,
            Size targetSize, Point offset)
        {
            double x = targetSize.Width - popupSize.Width + offset.X;
            double y = targetSize.Height + offset.Y;

            var placement = new CustomPopupPlacement(new Point(x, y), PopupPrimaryAxis.Horizontal);

            return new[] { placement };
        }
        
        internal abstract class TopLevelContext<T> where T : FrameworkElement
        {
            internal T Control { get; set; }

            internal abstract void Init();
            internal abstract void Release();
        }

        class PopupTopLevelKeyDownContext : TopLevelContext<Popup>
        {
            internal override void Init()
            {
                // StaysOpen is read here and again in Release to decide whether the mouse handlers
                // are involved.
                if (Control.StaysOpen)
                {
                    Application.Current.MainWindow.PreviewMouseDown += OnPopupUserInputEvents;
                    MainWindowService.ExternMouseDown += OnExternalMouseEvents;
                }
                Application.Current.MainWindow.PreviewKeyDown += OnPopupUserInputEvents;
            }

            internal override void Release()
            {
                if (Control.StaysOpen)
                {
                    Application.Current.MainWindow.PreviewMouseDown -= OnPopupUserInputEvents;
                    MainWindowService.ExternMouseDown -= OnExternalMouseEvents;
                }
                Application.Current.MainWindow.PreviewKeyDown -= OnPopupUserInputEvents;
            }

            private bool ClosePopupIfNeeded()
            {
                if (Control.IsOpen)
                {
                    Control.IsOpen = false;
                    return true;
                }
                return false;
            }

            private void OnPopupUserInputEvents(object sender, RoutedEventArgs e)
            {
                // Input that closes the popup is marked handled so it goes no further, except when
                // its source lies inside a Button, which then still receives it. Input arriving
                // while the popup is already closed is left unhandled.
                e.Handled = ClosePopupIfNeeded();
                if (e.Handled && UIHelper.FindParent<System.Windows.Controls.Button>(e.OriginalSource as FrameworkElement) != null)
                {
                    e.Handled = false;
                }
            }

            private void OnExternalMouseEvents(System.Windows.Forms.MouseEventArgs mouseargs, HandledEventArgs e)
            {
                
                this.ClosePopupIfNeeded();
                // External mouse events close the popup but are always passed on unhandled.
                e.Handled = false;
            }
        }

        private static void OnClosesOnInputChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            Attach(depObj, e, TopLevelPopupKeyDownAssociations);
        }

        static void OnPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var popup = d as Popup;

            if (popup == null) 
                return;

            // Leaving RightBottom removes its callback first, whatever the new value is.
            if ((PlacementModeEx)e.OldValue == PlacementModeEx.RightBottom)
                popup.CustomPopupPlacementCallback -= RightBottomCustomPopupPlacementCallback; 

            var placementValue = (PlacementModeEx)e.NewValue;
            // Default also drops the Unloaded hook; values other than Default and RightBottom
            // leave it as it is.
            if (placementValue == PlacementModeEx.Default)
            {
                popup.Unloaded -= OnPopupUnloaded;
            }
            else if (placementValue == PlacementModeEx.RightBottom)
            {
                popup.CustomPopupPlacementCallback += RightBottomCustomPopupPlacementCallback;

                popup.Unloaded += OnPopupUnloaded;
            }
        }

        /// <summary>
        /// On unload, removes the RightBottom callback and unhooks itself so the static callback
        /// keeps no unloaded popup attached; OnPopupLoaded hooks both again on the next load.
        /// </summary>
        static void OnPopupUnloaded(object sender, RoutedEventArgs e)
        {
            var popup = ((Popup)sender);
            if (GetPlacement(popup) == PlacementModeEx.RightBottom)
                popup.CustomPopupPlacementCallback -= RightBottomCustomPopupPlacementCallback;
            popup.Unloaded -= OnPopupUnloaded;
            // Removing before adding keeps Loaded subscribed exactly once, even after repeated
            // unloads.
            popup.Loaded -= OnPopupLoaded;
            popup.Loaded += OnPopupLoaded;
        }

        static void OnPopupLoaded(object sender, RoutedEventArgs e)
        {
            var popup = ((Popup)sender);
            popup.Loaded -= OnPopupLoaded;
            // Each handler is removed before being added, so a popup that reloads keeps one
            // subscription of each; if Placement changed away from RightBottom while unloaded,
            // nothing is hooked again.
            if (GetPlacement(popup) == PlacementModeEx.RightBottom)
            {
                popup.CustomPopupPlacementCallback -= RightBottomCustomPopupPlacementCallback;
                popup.CustomPopupPlacementCallback += RightBottomCustomPopupPlacementCallback;
                popup.Unloaded -= OnPopupUnloaded;
                popup.Unloaded += OnPopupUnloaded;
            }
        }
    }
}
