/*
 * A WPF splash window that does not take activation. During initialization its native handle is
 * created early and given the WS_EX_NOACTIVATE extended style. It is shown centered over a given
 * owner handle and captures the mouse once loaded. It closes when a CloseWindowMessage is sent
 * with its DataContext as token. On close it releases capture, unregisters, and cleans up a
 * ViewModelBase DataContext.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Solvanex.UI.Extensions;

namespace LandeZa.OpticsPro.UI.Splash
{
    public partial class SplashScreen : Window, IWin32Window
    {
        /// <summary>
        /// Win32 extended-style index and no-activate bit, OR-ed into the window's existing
        /// extended style in OnInitialized.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x08000000;

        public SplashScreen()
        {
            InitializeComponent();
            // The handle is stored here; OnInitialized already created it so that the extended
            // style can be set on a real window before it is first shown.
            Handle = new WindowInteropHelper(this).EnsureHandle();
        }

        public void ShowWithoutFocusCenteredOnOwner(IntPtr owner)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            // The handler stays attached only for the duration of Show and is removed in finally
            // even if Show throws. It can therefore only act on a Loaded raised within that call.
            RoutedEventHandler loadedHandler = (sender, e) => this.CenterWindowOnOwner(owner);

            Loaded += loadedHandler;

            try
            {
                Show();
            }
            finally
            {
                Loaded -= loadedHandler;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Do not activate the splash screen when it is shown.
            IntPtr handle = new WindowInteropHelper(this).EnsureHandle();
            int currentStyle = PelveNex.Interop.User32.GetWindowLong(handle, GWL_EXSTYLE);
            PelveNex.Interop.User32.SetWindowLong(handle, GWL_EXSTYLE, currentStyle | WS_EX_NOACTIVATE);

            base.OnInitialized(e);

            Loaded += (s, a) => { CaptureMouse(); };
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<Solvanex.Mvvm.DialogBox.CloseWindowMessage>(this, DataContext, CloseDialog);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            ReleaseMouseCapture();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<Solvanex.Mvvm.DialogBox.CloseWindowMessage>(this, CloseDialog);
            (DataContext as PelveNex.ViewModel.ViewModelBase)?.Cleanup();
        }

        private void CloseDialog(Solvanex.Mvvm.DialogBox.CloseWindowMessage message)
        {
            DialogResult = message.DialogResult;
            Close();
        }

        public IntPtr Handle { get; }
    }
}
