using System.Runtime.InteropServices;

namespace PelveNex.Interop.Winuser
{
    /// <summary>
    /// A rectangle in pixels as the Windows API gives it (right and bottom exclusive).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
