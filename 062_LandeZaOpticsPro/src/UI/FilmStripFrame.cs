/*
 * A floating window that hosts the film strip. It copies the strip's background and DataContext,
 * and keeps its title in step with the view model's TruncatedListName. A Win32 message hook sets
 * isSizingOrMoving while the user drags or resizes the window. During that drag, OnLocationChanged
 * tracks the cursor against the main window and its film-strip zone. When the drag ends, the strip
 * docks if it was dropped inside the zone; otherwise the window's bounds are saved to settings.
 * Closing the window detaches the strip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Forms;
using PelveNex.Extensibility;
using PelveNex.DataBinding.Extensions;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using System.ComponentModel;
using LandeZa.OpticsPro.Interop;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Interaction logic for FilmStripFrame.xaml
    /// </summary>
    public partial class FilmStripFrame : Window
    {
        private UI.FilmStrip.DopFilmStrip filmstrip = null;
        /// <summary>
        /// Setting this also makes the strip the window's content. A non-null value brings its
        /// background and DataContext with it, which the handlers below read as the
        /// DopFilmStripViewModel.
        /// </summary>
        public UI.FilmStrip.DopFilmStrip FilmStrip
        {
            get { return this.filmstrip; }
            set
            {
                this.filmstrip = value;
                this.Content = value;
                if (value != null)
                {
                    this.Background = this.FilmStrip.Background;
                    this.DataContext = this.FilmStrip.DataContext;
                }
            }
        }
        bool isInsideFSZone = false;
        bool isSizingOrMoving = false;

        public FilmStripFrame(UI.FilmStrip.DopFilmStrip fs)
        {
            InitializeComponent();
            this.FilmStrip = fs;
            this.LocationChanged += OnLocationChanged;
        }

        private void OnListNameChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            var fsvm = this.DataContext as FilmStrip.DopFilmStripViewModel;
            this.Title = fsvm.TruncatedListName;
        }

        #region Control overrides
        /// <summary>
        /// The strip is detached in both paths, freeing it to be placed back into the main window.
        /// IsFloating is reset only when the main window is not itself closing.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            var fsvm = this.DataContext as FilmStrip.DopFilmStripViewModel;
            if (fsvm.IsFloating)
            {
                this.FilmStrip = null;
                // set Filmstrip visible when the window is closed
                // if MainWindow is closing, the filmstrip is embedded in MainWindow
                if (!MainWindow.MainWin.IsClosing) fsvm.IsFloating = false;
            }
            this.FilmStrip = null;
        }
        #endregion

        #region Drag handling
        /// <summary>
        /// The Win32 messages sent when a window enters and leaves its move or resize loop.
        /// </summary>
        internal enum WM
        {
            WM_ENTERSIZEMOVE = 0x0231,
            WM_EXITSIZEMOVE = 0x0232,
        }

        /// <summary>
        /// Static, so it can be added and removed with the same delegate. The window instance is
        /// found again from the handle. It never sets handled and returns zero, so both messages
        /// still get their default processing.
        /// </summary>
        private static IntPtr DragHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            FilmStripFrame ctrl;
            switch ((WM)msg)
            {
                case WM.WM_ENTERSIZEMOVE:
                    {
                        ctrl = GetControl(hwnd);
                        if (ctrl != null)
                        {
                            ctrl.isSizingOrMoving = true;
                        }
                    }
                    break;
                case WM.WM_EXITSIZEMOVE:
                    {
                        ctrl = GetControl(hwnd);
                        if (ctrl != null)
                        {
                            // The zone highlight shown during the drag is hidden before the drop
                            // is evaluated.
                            MainWindow.MainWin.ShowFilmStripZone(false);
                            ctrl.OnMoveOrSizeHasEnded();
                            // Cleared after OnMoveOrSizeHasEnded, so LocationChanged events from
                            // the docking itself are ignored.
                            ctrl.isSizingOrMoving = false;
                        }
                    }
                    break;
                default:
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Returns null when the handle's root visual is not a FilmStripFrame.
        /// </summary>
        private static FilmStripFrame GetControl(IntPtr hwnd)
        {
            // get the HwndSource from the passed in handle
            var hwndSrc = (HwndSource)HwndSource.FromHwnd(hwnd);
            var win = (Window)hwndSrc.RootVisual;
            if (win == null)
                return null;
            return win as FilmStripFrame;
        }
        #endregion

        #region Event handlers
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The title is set inside BeginInit/EndInit along with the subscription that keeps it
            // updated later.
            this.BeginInit();
            var vm = this.DataContext as FilmStrip.DopFilmStripViewModel;
            vm.Subscribe(
                OnListNameChanged,
                v => v.TruncatedListName);
            this.Title = vm.TruncatedListName;
            this.EndInit();

            // wire the HwndSource so we can handle the messages we are interested in
            HwndSource hwndSrc = (HwndSource)HwndSource.FromVisual(this);
            if (hwndSrc != null)
            {
                hwndSrc.AddHook(FilmStripFrame.DragHook);
            }
        }

        private void OnLocationChanged(object sender, EventArgs e)
        {
            // Moves made by code, outside a user drag, are ignored.
            if (!isSizingOrMoving)
            {
                return;
            }

            // By default, the filmstrip window is shown at left top corner of MainWindow, 
            // even if MainWindow is maximized. So we should take into account the current location of MainWindow 
            // when the filmstrip window's location is changed.
            bool cursorIsInMainWin = false;
            var cursorPos = new System.Windows.Point(
                System.Windows.Forms.Cursor.Position.X,
                System.Windows.Forms.Cursor.Position.Y);
            // Convert physical cursor pixels to device-independent units used by window bounds.
            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null && source.CompositionTarget != null)
            {
                // Cursor.Position is in physical pixels, while Left, Top and ActualWidth are in
                // device-independent units. With 150% scaling, for example, a cursor at x 1500
                // becomes 1000.
                cursorPos = source.CompositionTarget.TransformFromDevice.Transform(cursorPos);
            }
            double mouseX = cursorPos.X;
            double mouseY = cursorPos.Y;
            // The bounds are strict. With Left 100 and ActualWidth 800, only x between 100 and 900
            // (exclusive) counts as inside.
            cursorIsInMainWin = (mouseX > MainWindow.MainWin.Left && mouseX < MainWindow.MainWin.Left + MainWindow.MainWin.ActualWidth
                &&
                mouseY > MainWindow.MainWin.Top && mouseY < MainWindow.MainWin.Top + MainWindow.MainWin.ActualHeight);
            MainWindow.MainWin.ShowFilmStripZone(cursorIsInMainWin);

            // check if we are in the filmstrip zone
            Rect frp = MainWindow.MainWin.GetFilmStripZone();
            // Recomputed on every move, so only the last position before the button is released
            // decides whether OnMoveOrSizeHasEnded docks the strip.
            isInsideFSZone = (mouseX > frp.Left && mouseX < frp.Right &&
                mouseY > frp.Top && mouseY < frp.Bottom);
        }
        private void OnMoveOrSizeHasEnded()
        {
            if (isInsideFSZone)
            {
                // filmstrip dropped inside filmstrip zone
                var vm = this.DataContext as FilmStrip.DopFilmStripViewModel;
                vm.IsFloating = false;
            }
            else
            {
                WindowOperations.WINDOWPLACEMENT wndpl;
                // The bounds are saved only if placement info can be read. RestoreBounds is used
                // so a maximized or minimized window still stores its normal size.
                if (WindowOperations.GetPlacementInfo(this, out wndpl))
                {
                    Settings.Default.FSWindowRect = this.RestoreBounds;
                }
            }
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // unsubscribe events
            var vm = this.DataContext as FilmStrip.DopFilmStripViewModel;
            vm.Unsubscribe(
                OnListNameChanged,
                v => v.TruncatedListName);

            var hwndSrc = (HwndSource)HwndSource.FromVisual(this);
            if (hwndSrc != null)
            {
                hwndSrc.RemoveHook(FilmStripFrame.DragHook);
            }
        }
        /// <summary>
        /// Handles a cancelable event by clearing the main window service's TopMostWindow. The
        /// event is never cancelled.
        /// </summary>
        private void OnWindow(object sender, CancelEventArgs e)
        {
            var w = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IMainWindowService>();
            w.TopMostWindow = null;
        }
        #endregion
    }
}
