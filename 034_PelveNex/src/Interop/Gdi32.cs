using System;
using System.Runtime.InteropServices;

namespace PelveNex.Interop
{
    /// <summary>
    /// GDI functions of gdi32.dll (Windows only).
    /// </summary>
    public static class Gdi32
    {
        /// <summary>
        /// Frees a GDI object such as the HBITMAP that Bitmap.GetHbitmap creates.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
