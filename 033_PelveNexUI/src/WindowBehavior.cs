/*
 * Provides attached properties for WPF windows. HideCloseButton removes the system menu from the
 * caption, and DisableCloseButton grays out the Close item of the system menu; both work through
 * Win32 calls on the window handle. Each property's change callback goes through ChangeState,
 * which compares the requested value with a private read-only attached flag recording what has
 * been applied. If the window is not yet loaded, the Win32 change waits for the Loaded event,
 * because the handle is not available until the window is shown. Callers can read the read-only
 * flags to learn the applied state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using System.Windows.Interop;


namespace PelveNex.UI
{
    /// <summary>
    /// Add key functions to Show/Hide Close Button or Disable/Enable Close Button sy System Menu
    /// </summary>
    public class WindowBehavior
    {
        /// <summary>
        /// GWL_STYLE selects the window style in GetWindowLong and SetWindowLong. WS_SYSMENU is the
        /// system-menu style bit (0x80000), and SC_CLOSE is the Close command of the system menu.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 524288;
        private const int SC_CLOSE = 0xF060;

        /// <summary>
        /// Since MF_BYCOMMAND is zero, EnableMenuItem treats SC_CLOSE as a command id, not a menu
        /// position.
        /// </summary>
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int wIDEnableItem, int wEnable);

        #region Dependency Properties

        #region HideCloseButton

        /// <summary>
        /// Defaults to false. As usual for dependency properties, the callback runs only when the
        /// value changes.
        /// </summary>
        public static readonly DependencyProperty HideCloseButtonProperty =
            DependencyProperty.RegisterAttached("HideCloseButton", typeof(bool), typeof(WindowBehavior), new FrameworkPropertyMetadata(false, HideCloseButtonChangedCallback));

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static bool GetHideCloseButton(Window obj)
        {
            return (bool)obj.GetValue(HideCloseButtonProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static void SetHideCloseButton(Window obj, bool value)
        {
            obj.SetValue(HideCloseButtonProperty, value);
        }

        private static void HideCloseButtonChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChangeState(d as Window,
                (bool)e.NewValue,
                obj => GetIsHiddenCloseButton(obj),
                (obj, value) => SetIsHiddenCloseButton(obj, value),
                obj => HideCloseButton(obj),
                obj => ShowCloseButton(obj));
        }

        private static void HideCloseButton(Window window)
        {
            IntPtr windowHandle = new WindowInteropHelper(window).Handle;


            // Clearing WS_SYSMENU removes the system menu, and with it the caption buttons. The
            // read-modify-write keeps every other style bit.
            SetWindowLong(windowHandle, GWL_STYLE, GetWindowLong(windowHandle, GWL_STYLE) & ~WS_SYSMENU);
        }

        private static void ShowCloseButton(Window window)
        {
            IntPtr windowHandle = new WindowInteropHelper(window).Handle;

            // Setting the bit again restores the system menu and its buttons.
            SetWindowLong(windowHandle, GWL_STYLE, GetWindowLong(windowHandle, GWL_STYLE) | WS_SYSMENU);
        }

        #endregion

        #region DisableCloseButton

        public static readonly DependencyProperty DisableCloseButtonProperty =
            DependencyProperty.RegisterAttached("DisableCloseButton", typeof(bool), typeof(WindowBehavior), new FrameworkPropertyMetadata(false, DisableCloseButtonChangedCallback));

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static bool GetDisableCloseButton(Window obj)
        {
            return (bool)obj.GetValue(DisableCloseButtonProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static void SetDisableCloseButton(Window obj, bool value)
        {
            obj.SetValue(DisableCloseButtonProperty, value);
        }

        private static void DisableCloseButtonChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChangeState(d as Window,
                (bool)e.NewValue,
                obj => GetIsDisabledCloseButton(obj),
                (obj, value) => SetIsDisabledCloseButton(obj, value),
                obj => DisableCloseButton(obj),
                obj => EnableCloseButton(obj));
        }

        /// <summary>
        /// The button stays visible. With bRevert false, GetSystemMenu returns the window's current
        /// menu, and its Close item is grayed.
        /// </summary>
        private static void DisableCloseButton(Window window)
        {
            IntPtr windowHandle = new WindowInteropHelper(window).Handle;
            IntPtr menuHandle = GetSystemMenu(windowHandle, false);
            EnableMenuItem(menuHandle, SC_CLOSE, MF_GRAYED);
        }

        private static void EnableCloseButton(Window window)
        {
            IntPtr windowHandle = new WindowInteropHelper(window).Handle;
            IntPtr menuHandle = GetSystemMenu(windowHandle, false);
            EnableMenuItem(menuHandle, SC_CLOSE, MF_ENABLED);
        }

        #endregion

        /// <summary>
        /// Applies one boolean behavior per transition. getState and setState read and write the
        /// applied flag, actionHide applies the behavior and actionShow reverts it. A request equal
        /// to the flag does nothing, so repeated sets make no Win32 calls.
        /// </summary>
        private static void ChangeState(
            Window window,
            bool newState,
            Func<Window, bool> getState,
            Action<Window, bool> setState,
            Action<Window> actionHide,
            Action<Window> actionShow)
        {
            if (window == null)
                return;

            // Declared first and assigned afterwards so the lambda can refer to itself and
            // unsubscribe after its first run.
            RoutedEventHandler loadedHandler = null;
            loadedHandler = (sender, args) =>
            {
                Window w = sender as Window;
                if (w == null)
                    return;

                // The flag is checked again at load time. If the property was set back to false
                // before loading, the flag is false and nothing is applied.
                if (getState(window))
                    actionHide(window);
                window.Loaded -= loadedHandler;
            };

            // Example: setting HideCloseButton true on an unloaded window subscribes the handler
            // and sets the flag at once. On Loaded the flag is still true, so the style bit is
            // cleared and the handler detaches.
            if (newState && !getState(window))
            {
                if (!window.IsLoaded)
                {
                    window.Loaded += loadedHandler;
                }
                else
                    actionHide(window);

                // The flag is set before any deferred action runs, so queries see the requested
                // state even before load.
                setState(window, true);
                return;
            }

            if (!newState && getState(window))
            {
                if (!window.IsLoaded)
                    window.Loaded -= loadedHandler;
                else
                    actionShow(window);

                setState(window, false);
            }

        }

        #region IsHiddenCloseButton (readonly)

        /// <summary>
        /// The key is private, so only this class can write the flag; outside code can read it
        /// through the public property.
        /// </summary>
        private static readonly DependencyPropertyKey IsHiddenCloseButtonKey =
            DependencyProperty.RegisterAttachedReadOnly("IsHiddenCloseButton", typeof(bool), typeof(WindowBehavior), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsHiddenCloseButtonProperty = IsHiddenCloseButtonKey.DependencyProperty;

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static bool GetIsHiddenCloseButton(Window obj)
        {
            return (bool)obj.GetValue(IsHiddenCloseButtonProperty);
        }

        private static void SetIsHiddenCloseButton(Window obj, bool value)
        {
            obj.SetValue(IsHiddenCloseButtonKey, value);
        }

        #endregion

        #region IsDisabledCloseButton (readonly)

        /// <summary>
        /// Tracks the disabled state of the Close item the same way as the hidden flag above.
        /// </summary>
        private static readonly DependencyPropertyKey IsDisabledCloseButtonKey =
            DependencyProperty.RegisterAttachedReadOnly("IsDisabledCloseButton", typeof(bool), typeof(WindowBehavior), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsDisabledCloseButtonProperty = IsDisabledCloseButtonKey.DependencyProperty;

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static bool GetIsDisabledCloseButton(Window obj)
        {
            return (bool)obj.GetValue(IsDisabledCloseButtonProperty);
        }

        private static void SetIsDisabledCloseButton(Window obj, bool value)
        {
            obj.SetValue(IsDisabledCloseButtonKey, value);
        }

        #endregion
        #endregion
    }
}
