/*
 * Turns raw window messages into mouse-wheel events. WndProc has the parameter shape of a WPF
 * HwndSource hook: it passes over keyboard messages at once, and on WM_MOUSEWHEEL it builds a
 * MouseEventArgs through GetMouseEventArgs. GetMouseEventArgs splits the message words with
 * Misc.LoWord and Misc.HiWord. The resulting args go to subscribers of OnExternMouseWheel, whose
 * answer decides whether the message counts as handled.
 */
using System;
using System.Windows.Forms;

namespace LandeZa.OpticsPro.UI
{
    public class MessageHook
    {
        // Structures
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            public int lpData;
        }

        public delegate bool ExternMouseWheelHandler(MouseEventArgs i_args);
        public event ExternMouseWheelHandler OnExternMouseWheel;

        // Method
        private MouseEventArgs GetMouseEventArgs(IntPtr wParam, IntPtr lParam)
        {
            Int32 getX = Misc.LoWord(unchecked((uint)lParam.ToInt64()));
            Int32 getY = Misc.HiWord(unchecked((uint)lParam.ToInt64()));
            Int32 getDelta = Misc.HiWord(unchecked((uint)wParam.ToInt64()));
            Int32 getKeys = Misc.LoWord(unchecked((uint)wParam.ToInt64()));
            var buttons = MouseButtons.None;
            if ((getKeys & (Int32)Misc.Win32Mouse.MK_LBUTTON) != 0)
                buttons |= MouseButtons.Left;
            if ((getKeys & (Int32)Misc.Win32Mouse.MK_RBUTTON) != 0)
                buttons |= MouseButtons.Right;
            if ((getKeys & (Int32)Misc.Win32Mouse.MK_MBUTTON) != 0)
                buttons |= MouseButtons.Middle;
            if ((getKeys & (Int32)Misc.Win32Mouse.MK_XBUTTON1) != 0)
                buttons |= MouseButtons.XButton1;
            if ((getKeys & (Int32)Misc.Win32Mouse.MK_XBUTTON2) != 0)
                buttons |= MouseButtons.XButton2;

            return new MouseEventArgs(buttons, 1, getX, getY, getDelta);
        }

        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Keyboard messages return before the switch, so handled stays as the caller passed
            // it.
            if ((msg >= (int)Misc.Win32Messages.WM_KEYFIRST) && (msg <= (int)Misc.Win32Messages.WM_KEYLAST))
                return IntPtr.Zero;
            switch (msg)
            {
                case (int)Misc.Win32Messages.WM_MOUSEWHEEL:
                    // With several subscribers, the multicast call returns only the last handler's
                    // result.
                    if (OnExternMouseWheel != null)
                        handled = OnExternMouseWheel(GetMouseEventArgs(wParam, lParam));
                    break;
                case (int)Misc.Win32Messages.WM_COPYDATA:

                    break;
            }

            return IntPtr.Zero;
        }
    }
}
