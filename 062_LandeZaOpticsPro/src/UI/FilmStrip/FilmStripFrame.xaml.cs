/*
 * Floating window for the film strip that can be docked back by dragging it over the bottom band
 * of the main window. A native message hook, added on load, marks the start and end of a move or
 * resize. Between those two points OnLocationChanged tests the cursor against the band and expands
 * or collapses a placeholder through the visual controller. At the end OnMoveOrSizeHasEnded either
 * clears IsFloating to dock the strip or saves the window's placement. Closing is always
 * cancelled, and QuickShow waits for the main window's Loaded event before showing the frame in
 * the taskbar.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using Solvanex.UI.Controls;
using Solvanex.UI.WindowSettings;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    
    public partial class FilmStripFrame : DopWindow {
        /// <summary>
        /// Native messages sent when a user move or resize starts and when it ends; DragHook
        /// handles only these two.
        /// </summary>
        internal enum WM {
            WM_ENTERSIZEMOVE = 0x231,
            WM_EXITSIZEMOVE = 0x232,
        }

        private readonly IFilmStripVisualController filmStripController;
        /// <summary>
        /// Set by OnMainWindowLoaded; QuickShow blocks a worker task on it.
        /// </summary>
        private readonly ManualResetEventSlim mainWindowLoadedEvent;
        /// <summary>
        /// Result of the latest cursor test during a drag, read when the drag ends.
        /// </summary>
        private bool isInsideFilmstripZone;
        /// <summary>
        /// True only between the two size/move messages, and it gates OnLocationChanged.
        /// </summary>
        private bool isSizingOrMoving;

        private DopFilmStrip filmstrip;

        internal FilmStripFrame(DopFilmStrip fs) {
            InitializeComponent();

            FilmStrip = fs;
            filmStripController = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<IFilmStripVisualController>();
            mainWindowLoadedEvent = new ManualResetEventSlim();

            LocationChanged += OnLocationChanged;
            Application.Current.MainWindow.Closing += MainWindowClosingHandler;
            Application.Current.MainWindow.Loaded += OnMainWindowLoaded;
        }

        /// <summary>
        /// Copies background and DataContext from the embedded strip, so the frame binds to the
        /// same view model.
        /// </summary>
        private DopFilmStrip FilmStrip {
            get { return filmstrip; }
            set {
                filmstrip = value;
                if (value != null) {
                    Background = FilmStrip.Background;
                    DataContext = FilmStrip.DataContext;
                }
            }
        }

        /// <summary>
        /// Instead of minimizing, this saves placement, moves the window below the virtual screen
        /// and then drops it from the taskbar. Example: a screen height of 1080 and a Height of 200
        /// give a Top of 1480.
        /// </summary>
        public void QuickHide() {
            if (WindowState != WindowState.Minimized) {
                WindowSettingProperty.SaveWindowSettings(this);
                WindowState = WindowState.Normal;
                WindowState = WindowState.Normal;
                Top = SystemParameters.VirtualScreenHeight + (Height * 2);
            }
            ShowInTaskbar = false;
        }

        public void QuickShow() {

            // The wait runs on a worker task so the UI thread never blocks. The continuation then
            // sets ShowInTaskbar back on the dispatcher.
            Task.Factory.StartNew(()=>mainWindowLoadedEvent.Wait()).ContinueWith(x=>
                DispatcherHelper.Instance.DispatchSync(() => ShowInTaskbar = true, System.Windows.Threading.DispatcherPriority.Normal));


            if (WindowState != WindowState.Minimized) {
                WindowSettingProperty.RestoreWindowSettings(this);
                Focus();
            }
        }

        /// <summary>
        /// Cancelled in every case so the window is reused. When floating, placement is saved and
        /// docking is toggled, unless the main window itself is closing.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            var vm = (DopFilmStripViewModel)DataContext;
            if (vm.IsFloating) {
                WindowSettingProperty.SaveWindowSettings(this);
                if (!MainWindow.MainWin.IsClosing) {
                    filmStripController.ToggleDocking();
                }
            }
            e.Cancel = true;
        }

        private void OnMainWindowLoaded(object sender, RoutedEventArgs routedEventArgs) {
            Application.Current.MainWindow.Loaded -= OnMainWindowLoaded;
            mainWindowLoadedEvent.Set();
        }

        private static FilmStripFrame GetControl(IntPtr hwnd) {
            var source = HwndSource.FromHwnd(hwnd);
            if (source == null) {
                return null;
            }
            return source.RootVisual as FilmStripFrame;
        }

        private void MainWindowClosingHandler(object sender, CancelEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Entering a move saves placement and starts tracking with the zone flag cleared. Exiting
        /// collapses the placeholder, lets the frame dock or save, and then stops tracking.
        /// Returning zero leaves default processing in place.
        /// </summary>
        private IntPtr DragHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {

            var type = (WM)msg;
            switch (type)
            {
                case WM.WM_ENTERSIZEMOVE:
                    WindowSettingProperty.SaveWindowSettings(this);
                    var control1 = GetControl(hwnd);
                    if (control1!=null)
                    {
                        control1.isSizingOrMoving = true;
                        control1.isInsideFilmstripZone = false;
                    }
                    break;
                case WM.WM_EXITSIZEMOVE:
                    var control = GetControl(hwnd);
                    if (control != null)
                    {
                        filmStripController.CollapsePlaceholder(false);
                        control.OnMoveOrSizeHasEnded();
                        control.isSizingOrMoving =false;
                    }
                    break;
                
            }

            return IntPtr.Zero;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowSettingProperty.RestoreWindowSettings(this);

            var source = (HwndSource)PresentationSource.FromVisual(this);
            if (source != null)
            {
                source.AddHook(DragHook);
            }
        }
        private void OnLocationChanged(object sender, EventArgs e)
        {
            if (!isSizingOrMoving)
            {
                return;
            }
            var dpiSource = PresentationSource.FromVisual(this);
            // The cursor position is in device pixels. This converts it to WPF units and falls
            // back to identity when there is no composition target.
            var toDip = dpiSource != null && dpiSource.CompositionTarget != null ? dpiSource.CompositionTarget.TransformFromDevice : System.Windows.Media.Matrix.Identity;
            var mouse = toDip.Transform(new Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));
            var mouseX = mouse.X;
            var mouseY = mouse.Y;

            var parent = MainWindow.MainWin;
            Rect mainWindowRect;
            // When maximized, the band is the bottom strip of the working area of the screen that
            // holds a point derived from the restore bounds.
            if (parent.WindowState == System.Windows.WindowState.Maximized)
            {
                var screenPoint = new System.Drawing.Point((int)(parent.RestoreBounds.Left + parent.RestoreBounds.Width / 2), (int)(parent.Top + parent.RestoreBounds.Height / 2));
                var parentScreen = System.Windows.Forms.Screen.GetWorkingArea(screenPoint);
                var workArea = Rect.Transform(new Rect(parentScreen.Left, parentScreen.Top, parentScreen.Width, parentScreen.Height), toDip);
                mainWindowRect = new Rect(workArea.Left, workArea.Top + workArea.Height - Settings.Default.UserDefaultFilmStripHeight, workArea.Width, Settings.Default.UserDefaultFilmStripHeight);
            }
            else
            {
                // Example: a Top of 100, an ActualHeight of 800 and a strip height of 150 give a
                // band from y 750 to 900.
                mainWindowRect = new Rect(parent.Left, parent.Top + parent.ActualHeight - Settings.Default.UserDefaultFilmStripHeight, parent.ActualWidth, Settings.Default.UserDefaultFilmStripHeight);
            }

            // A zero-size rect makes this a point test, and a point on the band's edge counts as
            // inside.
            var inside = mainWindowRect.IntersectsWith(new Rect(mouseX, mouseY, 0, 0));


            if (inside)
            {
                filmStripController.ExpandPlaceholder(true);
            }
            else
            {
                filmStripController.CollapsePlaceholder(false);
            }

            isInsideFilmstripZone = inside;

        }

        private void OnMoveOrSizeHasEnded()
        {
            if (isInsideFilmstripZone)
            {
                var dopFilmStriptViewModel = (DopFilmStripViewModel)DataContext;
                dopFilmStriptViewModel.IsFloating = false;
            }
            else
            {
                WindowSettingProperty.SaveWindowSettings(this);    
            }
            
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var source = (HwndSource)PresentationSource.FromVisual(this);
            if (source != null)
            {
                source.RemoveHook(DragHook);
            }
        }
    }
}
