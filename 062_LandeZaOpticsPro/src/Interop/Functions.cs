using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LandeZa.OpticsPro.Interop
{
    /// <summary>
    /// A point in screen pixels, as the native cursor functions return it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// The native Windows functions the program calls directly (device contexts, the monitor's
    /// ICC profile, the cursor position).
    /// </summary>
    public static class Functions
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(HandleRef hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Gets the path of the ICC profile of the device context's monitor; <paramref name="pcchProfile"/>
        /// is the capacity of <paramref name="lpszFilename"/> in characters.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetICMProfile(IntPtr hdc, ref uint pcchProfile, StringBuilder lpszFilename);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out POINT lpPoint);
    }
}
