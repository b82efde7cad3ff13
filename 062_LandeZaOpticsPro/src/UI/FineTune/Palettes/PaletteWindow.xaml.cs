using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Solvanex.UI.Extensions;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using Solvanex.UI.Controls;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    /// <summary>
    /// Interaction logic for PaletteWindow.xaml
    /// </summary>
    public partial class PaletteWindow : DopWindow
    {
        #region Fields

        /// <summary>
        /// Dependency property
        /// Get or Set Palette visibility
        /// </summary>
        public static readonly DependencyProperty PaletteVisibilityProperty =
            DependencyProperty.Register("PaletteVisibility", typeof(Visibility), typeof(PaletteWindow), new PropertyMetadata(Visibility.Visible, PaletteVisibiliyChanged));

        /// <summary>
        /// Palette attached to this window
        /// </summary>
        private readonly Palette palette;
        /// <summary>
        /// Resolved once per type, so the navigation module must be registered before the first
        /// PaletteWindow is loaded.
        /// </summary>
        private static readonly IApplicationNavigationService ApplicationNavigationService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IApplicationNavigationService>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="palette">palette to link with the window</param>
        private PaletteWindow(Palette palette)
        {
            this.palette = palette;

            InitializeComponent();

            // With no focus scope of its own, focus handling is not isolated in this window, so
            // the main window's commands can act on the focused element.
            FocusManager.SetIsFocusScope(this, false);
            Binding binding = new Binding();
            binding.Source = this.palette;
            binding.Mode = BindingMode.OneWay;
            // PaletteVisibility mirrors the palette's Visibility one way, and its change callback
            // shows or hides this window.
            binding.Path = new PropertyPath(PaletteWindow.VisibilityProperty);
            this.SetBinding(PaletteWindow.PaletteVisibilityProperty, binding);

            // Copy MainWin Shortcuts for keyboard Use
            if (MainWindow.MainWin != null)
            {
                // New InputBindings are made because an InputBinding is attached to a single
                // element, so the main window's instances cannot also be placed here.
                // CommandBindings are shared as they are. Only shortcuts present at construction
                // are copied.
                foreach (InputBinding input in MainWindow.MainWin.InputBindings)
                {
                    this.InputBindings.Add(new InputBinding(input.Command, input.Gesture));
                }
                foreach (CommandBinding cmdbinding in MainWindow.MainWin.CommandBindings)
                {
                    this.CommandBindings.Add(cmdbinding);
                }
            }

            // prevent window closing
            this.Closing += (s, e) => { e.Cancel = true; };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or Set Palette visibility
        /// </summary>
        public System.Windows.Visibility PaletteVisibility
        {
            get { return (System.Windows.Visibility)GetValue(PaletteWindow.PaletteVisibilityProperty); }
            set { SetValue(PaletteWindow.PaletteVisibilityProperty, value); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Create a floating window linked with a given palette
        /// </summary>
        /// <param name="palette">palette in a floating window</param>
        /// <returns>the new floating window</returns>
        public static PaletteWindow CreatePaletteWindow(Palette palette)
        {
            PaletteWindow result = new PaletteWindow(palette);
            // Owning windows stay above the main window and are minimized with it.
            result.Owner = MainWindow.MainWin;
            return result;
        }

        /// <summary>
        /// Move docked palette if near of a dockSite
        /// </summary>
        /// <param name="docked">last docked state</param>
        public void DragMoveDock(Dock? docked)
        {
            // Edges are taken from the current position before any clamping, so docking is judged
            // on where the user actually dragged.
            Point pointTopLeft = new Point(this.Left, this.Top);
            Point pointBottomRight = new Point(this.Left + this.ActualWidth, this.Top + this.ActualHeight);

            Point pointTopLeftFloating = pointTopLeft;
            Point pointBottomRightFloating = pointBottomRight;

            // if CTRL is pressed then we keep palette on original site (no move). Update positions only.
            bool floatingPointValid = this.ValidateDropPosition(ref pointTopLeftFloating, ref pointBottomRightFloating);

            Dock dockSite;
            // Holding Ctrl skips docking entirely, leaving only the floating position update
            // below.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0 &&
                this.palette.DragMoveFloatingLimit(pointTopLeft, pointBottomRight, out dockSite))
            {
                // Palette "dock site " is changed ? set new values
                if (docked == null || docked != dockSite)
                {
                    // Docking happens only when the site differs from the last docked state or
                    // none was given, so staying near one edge does not re-dock repeatedly.
                    this.palette.DockSite = dockSite;
                    this.palette.Floating = false;
                    // Holding Shift leaves the docker's order unchanged; without Shift it moves to
                    // the bottom of its site.
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0)
                    {
                        Panel docker = this.palette.GetDocker(dockSite);
                        DockSiteViewer dockSiteViewer = this.palette.GetDockSiteViewer(docker);
                        if (dockSiteViewer != null)
                        {
                            dockSiteViewer.MoveDockerToBottom(docker);
                        }
                    }
                    this.palette.ForceDockSiteVisible();
                }
            }

            // move floating position 
            // to do after dock eval (because if floating eval before dock part Left, Top will be modified
            if (floatingPointValid)
            {
                // The clamped position is remembered even when docked, so floating again reuses
                // it.
                this.palette.FloatingPoint = pointTopLeftFloating;
                if (this.palette.Floating)
                {
                    // Left and Top are set between BeginInit and EndInit so the two changes are
                    // applied as one move.
                    this.BeginInit();
                    this.Left = pointTopLeftFloating.X;
                    this.Top = pointTopLeftFloating.Y;
                    this.EndInit();
                }
            }
        }
        #endregion

        /// <summary>
        /// Capture the mouse down event and provide the event to the MainWindow.
        /// When the floating window has the focus, it captures the mouse down event and the
        /// registered in the MainWindow.xaml.cs is not called.
        /// 
        /// This method is used to provide the mouse down event to registered functions in the
        /// MainWindow.xaml.cs
        /// </summary>
        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Forwarded first, so the main window's handlers run before this window handles the
            // press.
            MainWindow.MainWin.CallExternMouseDown(e);
            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Visibility event
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void PaletteVisibiliyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PaletteWindow window = d as PaletteWindow;
            if (window == null)
            {
                return;
            }

            // Only floating palettes own a visible window; docked ones are shown inside their dock
            // site instead.
            if (window.palette == null || !window.palette.Floating) return;

            // Floating windows follow palette visibility only while the correction tab is current.
            if (ApplicationNavigationService.CurrentTab != ApplicationNavigationTab.Customize) return;

            if ((Visibility)e.NewValue == Visibility.Visible)
            {
                // Shown without focus so the main window keeps keyboard input.
                window.ShowWithoutFocus();
                return;
            }

            //When hidding a palette, we focus on the window
            window.Hide();
            // Hiding the window hands activation back to the main window, so input does not go to
            // a hidden window.
            MainWindow.MainWin.Activate();
        }

        /// <summary>
        /// Check drop position validity
        /// </summary>
        /// <param name="pointTopLeft">Left,Top test position</param>
        /// <param name="pointBottomRight">Right,Bottom test position</param>
        /// <returns></returns>
        private bool ValidateDropPosition(ref Point pointTopLeft, ref Point pointBottomRight)
        {
            Point floatingPointTopLeftNew = pointTopLeft;
            // The top-left is clamped to a valid floating position, excluding the default
            // position.
            this.palette.FloatingPointValid(ref floatingPointTopLeftNew, /*includeDefaultPosition*/ false);

            // eval difference before and after bound position modification.
            Vector diff = floatingPointTopLeftNew - pointTopLeft;

            // apply modification only if moved
            if (Math.Abs(diff.X) > Double.Epsilon ||
                Math.Abs(diff.Y) > Double.Epsilon)
            {
                // Both corners move by the same offset so the size is kept. For example, clamping
                // the top-left from (-20, 50) to (0, 50) shifts the bottom-right by +20 in X.
                pointTopLeft = pointTopLeft + diff;
                pointBottomRight = pointBottomRight + diff;
                return true;
            }
            // False means the position needed no clamping, and the caller then leaves the floating
            // position unchanged.
            return false;
        }
    }
}
