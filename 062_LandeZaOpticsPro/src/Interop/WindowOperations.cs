// Written for the build: LANDEZAWindows (the about/error/warning windows' loaded handler) calls
// WindowOperations.RemoveMinMaxBox, which no file defines.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace LandeZa.OpticsPro.Interop
{
    /// <summary>
    /// Native operations on a WPF window's frame.
    /// </summary>
    public static class WindowOperations
    {
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x00010000;
        private const int WS_MINIMIZEBOX = 0x00020000;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Takes the minimize and maximize buttons off the window's title bar. The window must have
        /// its handle already (after SourceInitialized); without one nothing changes.
        /// </summary>
        public static void RemoveMinMaxBox(Window window)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
            {
                return;
            }

            int style = GetWindowLong(handle, GWL_STYLE);
            SetWindowLong(handle, GWL_STYLE, style & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
        }
    }
}
