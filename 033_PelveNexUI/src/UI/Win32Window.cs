namespace PelveNex.UI.UI
{
    using System;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// Hands the handle of a WPF window to Windows Forms dialogs as their owner. A null window
    /// gives a zero handle, which leaves the dialog without owner.
    /// </summary>
    public class Win32Window : System.Windows.Forms.IWin32Window
    {
        private readonly Window window;

        public Win32Window(Window window)
        {
            this.window = window;
        }

        public IntPtr Handle
        {
            get { return this.window == null ? IntPtr.Zero : new WindowInteropHelper(this.window).Handle; }
        }
    }
}
