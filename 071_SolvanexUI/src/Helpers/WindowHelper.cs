/*
 * Centers a WPF window over a native owner window: both windows' screen rectangles are read in
 * pixels through User32, the centered position is computed in pixels, and the result is scaled
 * into the window's own units before Left and Top are set.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using PelveNex.Interop;
using PelveNex.Interop.Winuser;

namespace Solvanex.UI.Helpers
{
    public static class WindowHelper
    {
        public static void CenterWindowOnOwner(Window window, IntPtr owner)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            if (owner == IntPtr.Zero)
            {
                throw new ArgumentNullException("owner");
            }
            
            RECT ownerRect;
            RECT windowRect;

            var thisWindowHandle = new WindowInteropHelper(window).Handle;
            var windowRectGetted = User32.GetWindowRect(thisWindowHandle, out windowRect);
            var ownerRectGetted = User32.GetWindowRect(owner, out ownerRect);
            // If either rectangle cannot be read, the window keeps its current position.
            if (windowRectGetted && ownerRectGetted)
            {
                // Ratio of display units to pixels, e.g. ActualWidth 400 over a 500-pixel-wide rect
                // gives 0.8.
                var horizontalRatio = window.ActualWidth / (windowRect.Right - windowRect.Left);
                var verticalRatio = window.ActualHeight / (windowRect.Bottom - windowRect.Top);
                
                // For example, owner Left 100 and width 800 with a 500-pixel window gives 100 +
                // 400 - 250 = 250 pixels, and times 0.8 that is Left 200.
                window.Left = (ownerRect.Left + (ownerRect.Right - ownerRect.Left) / 2 - (windowRect.Right - windowRect.Left) / 2) * horizontalRatio;
                window.Top = (ownerRect.Top + (ownerRect.Bottom - ownerRect.Top) / 2 - (windowRect.Bottom - windowRect.Top) / 2) * verticalRatio;
            }
        }
    }
}
