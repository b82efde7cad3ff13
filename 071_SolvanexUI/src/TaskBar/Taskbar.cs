/*
 * Wraps the shell taskbar window as a singleton created on first access. The constructor finds the
 * Shell_TrayWnd window and a desktop child of class "button". It also prepares one APPBARDATA that
 * every SHAppBarMessage query reuses, so each call overwrites the previous answer. Show and Hide
 * toggle both windows together.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using PelveNex.Interop;

namespace Solvanex.UI.TaskBar
{
    public enum TaskbarPosition
    {
        Unknown = -1,
        Left,
        Top,
        Right,
        Bottom,
    }

    public sealed class Taskbar
    {
        private static Taskbar instance;
        private readonly IntPtr taskbarHandle;
        private readonly IntPtr startButton;
        private Shell32.APPBARDATA data;

        private Taskbar()
        {
            taskbarHandle = User32.FindWindow("Shell_TrayWnd", null);
            var desktop = User32.GetDesktopWindow();
            startButton = User32.FindWindowEx(desktop, IntPtr.Zero, "button", 0);
            // cbSize must equal the structure size for SHAppBarMessage to accept it; hWnd
            // identifies the taskbar being queried.
            data = new Shell32.APPBARDATA
            {
                cbSize = (uint)Marshal.SizeOf(typeof(Shell32.APPBARDATA)),
                hWnd = taskbarHandle
            };
        }

        public static Taskbar Instance
        {
            get { return instance ?? (instance = new Taskbar()); }
        }

        public Rectangle Bounds
        {
            get
            {
                Shell32.SHAppBarMessage(Shell32.ABM.GetTaskbarPos, ref data);
                return Rectangle.FromLTRB(data.rc.left, data.rc.top, data.rc.right, data.rc.bottom);
            }
        }

        public TaskbarPosition Position
        {
            get
            {
                Shell32.SHAppBarMessage(Shell32.ABM.GetTaskbarPos, ref data);
                // uEdge values 0 to 3 map to Left, Top, Right and Bottom in declaration order,
                // since Unknown takes -1.
                return (TaskbarPosition)data.uEdge;
            }
        }

        public bool AlwaysOnTop
        {
            get
            {
                // GetState returns the state bits in its result, not in data; a value of 3 means
                // both auto-hide and always-on-top.
                var state = Shell32.SHAppBarMessage(Shell32.ABM.GetState, ref data);
                var mode = (TaskBarMode)state.ToInt32();
                return mode.HasFlag(TaskBarMode.AlwaysOnTop);
            }
        }

        public bool AutoHide
        {
            get
            {
                var state = Shell32.SHAppBarMessage(Shell32.ABM.GetState, ref data);
                var mode = (TaskBarMode)state.ToInt32();
                return mode.HasFlag(TaskBarMode.AutoHide);
            }
        }

        public void Show()
        {
            // Only the visibility flag matters here; IgnoreMove and IgnoreResize make the zero
            // position and size irrelevant.
            User32.SetWindowPos(taskbarHandle, IntPtr.Zero, 0, 0, 0, 0,
                User32.SetWindowPosFlags.IgnoreResize | User32.SetWindowPosFlags.IgnoreMove | User32.SetWindowPosFlags.ShowWindow);
            User32.ShowWindow(startButton, User32.WindowShowStyle.Show);
        }

        public void Hide()
        {
            User32.ShowWindow(taskbarHandle, User32.WindowShowStyle.Hide);
            User32.ShowWindow(startButton, User32.WindowShowStyle.Hide);
        }
    }
}
