using System;
using System.Runtime.InteropServices;
using PelveNex.Interop.Winuser;

namespace PelveNex.Interop
{
    /// <summary>
    /// Window functions of user32.dll (Windows only).
    /// </summary>
    public static class User32
    {
        /// <summary>
        /// Sequential layout keeps the fields in native order; reordering them breaks marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            /// <summary>
            /// Rounds the bounds of a WPF rectangle to whole pixels.
            /// </summary>
            public static RECT FromRect(System.Windows.Rect rect)
            {
                // Math.Round rounds halves to even: 2.5 gives 2, 3.5 gives 4.
                return new RECT
                {
                    Left = (int)Math.Round(rect.Left),
                    Top = (int)Math.Round(rect.Top),
                    Right = (int)Math.Round(rect.Right),
                    Bottom = (int)Math.Round(rect.Bottom)
                };
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Length must hold the struct's size (Marshal.SizeOf) before SetWindowPlacement, which
        /// otherwise fails.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public uint Length;
            public uint Flags;
            public WindowShowStyle ShowCmd;
            public POINT MinPosition;
            public POINT MaxPosition;
            public RECT RcNormalPosition;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct ICONINFO
        {
            /// <summary>
            /// True for an icon; false for a cursor, whose hotspot is then used.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            /// <summary>
            /// Bitmaps filled in by GetIconInfo belong to the caller and must be deleted
            /// afterwards.
            /// </summary>
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        /// <summary>
        /// Values passed unchanged to ShowWindow, matching the native SW_ constants.
        /// </summary>
        public enum WindowShowStyle : uint
        {
            Hide = 0,
            ShowNormal = 1,
            ShowMaximized = 3,
            Show = 5,
        }

        /// <summary>
        /// Bits combine; IgnoreResize, IgnoreMove and ShowWindow are aliases of the same bits.
        /// </summary>
        [Flags]
        public enum SetWindowPosFlags : uint
        {
            Default = 0,
            SWP_NOSIZE = 0x0001,
            SWP_NOMOVE = 0x0002,
            SWP_NOZORDER = 0x0004,
            SWP_NOACTIVATE = 0x0010,
            SWP_SHOWWINDOW = 0x0040,
            IgnoreResize = SWP_NOSIZE,
            IgnoreMove = SWP_NOMOVE,
            ShowWindow = SWP_SHOWWINDOW,
        }

        /// <summary>
        /// Special hWndInsertAfter values of SetWindowPos.
        /// </summary>
        public enum SpecialWindowHandles
        {
            HWND_TOPMOST = -1,
        }

        /// <summary>
        /// The same hWndInsertAfter values as handles.
        /// </summary>
        public static class HwndFlags
        {
            /// <summary>
            /// As an IntPtr it can be passed directly as hWndInsertAfter to SetWindowPos.
            /// </summary>
            public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        }

        public enum WindowLongPtrIndex
        {
            /// <summary>
            /// With this index SetWindowLongPtr sets the window's owner.
            /// </summary>
            GWL_HWNDPARENT = -8,
        }

        /// <summary>
        /// The two overloads differ only in the RECT type they fill.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, out Winuser.RECT lpRect);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report the cause after a false return.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags uFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// The title is an IntPtr so that zero can be passed as a null title.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, IntPtr lpszWindow);

        /// <summary>
        /// FindWindowEx with the window title given as a number; 0 matches any title.
        /// </summary>
        public static IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, int lpszWindow)
        {
            return FindWindowEx(hwndParent, hwndChildAfter, lpszClass, new IntPtr(lpszWindow));
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetIconInfo(IntPtr hIcon, ref ICONINFO piconinfo);

        [DllImport("user32.dll")]
        public static extern IntPtr CreateIconIndirect(ref ICONINFO icon);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        /// <summary>
        /// user32 of a 32-bit process has no SetWindowLongPtr; SetWindowLong is used there.
        /// </summary>
        public static IntPtr SetWindowLongPtr(IntPtr hWnd, WindowLongPtrIndex nIndex, IntPtr dwNewLong)
        {
            // IntPtr.Size is 8 only in a 64-bit process.
            if (IntPtr.Size == 8)
            {
                return SetWindowLongPtr64(hWnd, (int)nIndex, dwNewLong);
            }
            // In a 32-bit process an IntPtr fits in an int, so ToInt32 cannot overflow.
            return new IntPtr(SetWindowLong(hWnd, (int)nIndex, dwNewLong.ToInt32()));
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(out POINT lpPoint);

        /// <summary>
        /// Mouse position on the screen, in pixels.
        /// </summary>
        public static System.Windows.Point GetScreenMousePosition()
        {
            POINT point;
            GetCursorPos(out point);
            // These are physical pixels; on a scaled display they differ from WPF
            // device-independent units.
            return new System.Windows.Point(point.X, point.Y);
        }
    }
}
