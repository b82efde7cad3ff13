using System;
using System.Windows;
using System.Windows.Interop;
using PelveNex.Interop;

namespace Solvanex.UI.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Centers window on specified window.
        /// </summary>
        /// <param name="window">Window that will be centered</param>
        /// <param name="owner">The window handle where its center will be used for window center</param> 
        public static void CenterWindowOnOwner(this Window window, IntPtr owner)
        {
            // A zero handle is rejected, even though it is not a null reference.
            if (owner == IntPtr.Zero)
            {
                throw new ArgumentNullException("owner");
            }

            User32.RECT ownerRect = new User32.RECT(), windowRect = new User32.RECT();
            // Both rectangles are in device pixels. Without a window handle yet, GetWindowRect
            // fails and nothing moves.
            if (User32.GetWindowRect(new WindowInteropHelper(window).Handle, ref windowRect) && User32.GetWindowRect(owner, ref ownerRect))
            {
                // Converts pixels to WPF units, for example ActualWidth 400 over 600 pixels gives
                // 0.667.
                double widthRatio = window.ActualWidth / (windowRect.Right - windowRect.Left);
                double heightRatio = window.ActualHeight / (windowRect.Bottom - windowRect.Top);

                // For an owner at left 100 and 1000 wide, and a window 600 wide: 100 + 500 - 300 =
                // 300 pixels, which is 200 units.
                window.Left = (ownerRect.Left + ((ownerRect.Right - ownerRect.Left) / 2) - ((windowRect.Right - windowRect.Left) / 2)) * widthRatio;
                window.Top = (ownerRect.Top + ((ownerRect.Bottom - ownerRect.Top) / 2) - ((windowRect.Bottom - windowRect.Top) / 2)) * heightRatio;
            }
        }
        
        /// <summary>
        ///     Shows a window without giving it focus.
        /// </summary>
        public static void ShowWithoutFocus(this Window window)
        {
            // SWP_NOACTIVATE keeps focus where it is, and the move and size flags leave the
            // position untouched.
            User32.SetWindowPos(new WindowInteropHelper(window).EnsureHandle(), User32.HwndFlags.HWND_TOPMOST, 
                0, 0, 0, 0, User32.SetWindowPosFlags.SWP_NOMOVE | User32.SetWindowPosFlags.SWP_NOSIZE |
                            User32.SetWindowPosFlags.SWP_NOZORDER |
                            User32.SetWindowPosFlags.SWP_NOACTIVATE | User32.SetWindowPosFlags.SWP_SHOWWINDOW);
            bool showActivated = window.ShowActivated;
            window.ShowActivated = false;
            window.Show();
            window.ShowActivated = showActivated;
        }
    }
}
