/*
 * Moves one film strip control between a docked row in the main window's grid and a floating frame
 * window. It keeps the row size, splitter visibility, keyboard focus and command bindings in step
 * with each move. SetOwner must run before any member that touches the window, strip or frame,
 * because those fields are null until then. Docking is driven by the view model: a change to
 * IsFloating reaches the PropertyChanged handler, which calls InternalUndock or InternalDock, then
 * shows the strip and saves its settings. The remaining members supply hit tests, screen
 * rectangles and pointer positions for the ghost and the process button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.Export;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.UI.Process;
using Solvanex.UI.Commands;
using Solvanex.UI.Controls;
using Solvanex.UI.Helpers;
using PelveNex;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensions;
using PelveNex.Interop;
using DopUiControls = Solvanex.UI.Controls.HorizontalDockPanel;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Threading;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// With the shared policy, MEF hands every importer the same instance, so one view-model
    /// subscription and one frame serve all callers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilmStripVisualController : IFilmStripVisualController
    {
        /// <summary>
        /// Limits applied to the film strip row whenever the docked placeholder is expanded;
        /// collapsing replaces MaxHeight with 0.
        /// </summary>
        public const double MinFilmStripHeight = 161;
        public const double MaxFilmStripHeight = 303;

        private readonly IDopFilmStripViewModel filmStripViewModel;
        private readonly IFilmStripGhostController ghostController;
        private readonly IMainWindowService mainWindowService;

        /// <summary>
        /// Assigned only in SetOwner, so they are null before it runs.
        /// </summary>
        private MainWindow mainWindow;
        private DopFilmStrip filmStrip;
        /// <summary>
        /// Frame window that hosts the strip while undocked; SetOwner creates it around the strip.
        /// </summary>
        private FilmStripFrame floater;

        /// <summary>
        /// MEF entry point; builds the ghost controller from the factory and hands off to the
        /// internal constructor.
        /// </summary>
        [ImportingConstructor]
        public FilmStripVisualController(IDopFilmStripViewModel filmStripViewModel, IVisualGhostFactory ghostFactory, IMainWindowService mainWindowService)
            : this(filmStripViewModel, new FilmStripGhostController(ghostFactory), mainWindowService)
        {
        }

        /// <summary>
        /// The handler attached here uses the window fields, so IsFloating should change only after
        /// SetOwner.
        /// </summary>
        internal FilmStripVisualController([NotNull] IDopFilmStripViewModel filmStripViewModel, [NotNull] IFilmStripGhostController ghostController, [NotNull] IMainWindowService mainWindowService)
        {
            this.filmStripViewModel = filmStripViewModel;
            this.ghostController = ghostController;
            this.mainWindowService = mainWindowService;

            this.filmStripViewModel.PropertyChanged += FilmStripViewModel_OnPropertyChanged;
        }

        public IFilmStripGhostController GhostController => ghostController;

        /// <summary>
        /// The strip binds its own commands before they are copied to the main window;
        /// UnbindCommands removes the copies before the strip unbinds, in reverse order.
        /// </summary>
        public void BindCommands()
        {
            filmStrip.BindCommands();

            ShareBindingsWithMainWindow();
        }

        public void UnbindCommands()
        {
            UnshareBindingsWithMainWindow();

            filmStrip.UnbindCommands();
        }

        /// <summary>
        /// Top-left is the splitter's origin converted to screen coordinates; height spans splitter
        /// plus strip, e.g. a 5-high splitter over a 200-high strip gives 205.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                var p0 = mainWindow.FilmStripSplitter.TransformToAncestor(mainWindow).Transform(new Point(0, 0));
                var p1 = ScreenHelper.Instance.PointToScreenForCurrentDpi(mainWindow, p0);
                return new Rect(p1.X, p1.Y, filmStrip.ActualWidth, mainWindow.FilmStripSplitter.ActualHeight + filmStrip.ActualHeight);
            }
        }

        public bool IsUndocked => filmStripViewModel.IsFloating;

        public Visibility Visibility => filmStrip.Visibility;

        /// <summary>
        /// Undocked, only the frame is hidden; docked, the grid row shrinks to zero and may save
        /// its height. In both cases the strip is set to Hidden.
        /// </summary>
        public void Collapse(bool storeSize = true)
        {
            if (IsUndocked)
            {
                floater.QuickHide();
            }
            else
            {
                InternalCollapsePlaceholder(storeSize);
            }

            filmStrip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Like the docked branch of Collapse, but also collapses the splitter container.
        /// </summary>
        public void CollapsePlaceholder(bool storeSize = true)
        {
            InternalCollapsePlaceholder(storeSize);

            SwitchSplitterVisibility(false);
        }

        /// <param name="ghostPosition">The position is absolute, as returned by PointToScreen method of a UIElement.
        /// It is relative to the window that the ghost overlaps.</param>
        public void CreateGhost(Point ghostPosition)
        {
            ghostController.CreateGhost(filmStrip, ghostPosition, mainWindowService.MainWindow);
        }

        /// <summary>
        /// The PropertyChanged handler reacting to the flip performs the actual dock or undock.
        /// </summary>
        public void ToggleDocking()
        {
            filmStripViewModel.IsFloating = !filmStripViewModel.IsFloating;
            filmStripViewModel.ScrollToPrimarySelectedItem();
        }

        public void Expand(bool restoreSize = true)
        {
            filmStrip.Visibility = Visibility.Visible;

            if (IsUndocked)
            {
                floater.QuickShow();
            }
            else
            {
                InternalExpandPlaceholder(restoreSize);
            }

            filmStripViewModel.ScrollToPrimarySelectedItem();
        }

        /// <summary>
        /// Shows the splitter container, then reapplies the row limits and the saved height.
        /// </summary>
        public void ExpandPlaceholder(bool restoreSize = true)
        {
            SwitchSplitterVisibility(true);
            InternalExpandPlaceholder(true);
        }

        /// <summary>
        /// Valid only while undocked. Screen points are converted to frame coordinates first, and
        /// any element under the point counts as a hit.
        /// </summary>
        public bool FrameHitTest(Point point, bool isAbsoluteCoordinates = false)
        {
            if (!IsUndocked)
            {
                throw new InvalidOperationException("The filmstrip is docked.");
            }

            if (isAbsoluteCoordinates)
            {
                point = floater.PointFromScreen(point);
            }

            return floater.InputHitTest(point) != null;
        }

        /// <summary>
        /// Four cases. A minimized floating frame uses its window corner. A visible strip with
        /// toolbar overflow, where the button is not in a dock panel, uses the overflow button.
        /// Otherwise a visible strip uses the button itself. A hidden strip uses the spot right of
        /// the splitter. Rect.Empty is returned when no case yields a rectangle.
        /// </summary>
        public Rect GetExportProcessButtonScreenRect()
        {
            var processingButton = filmStrip.ProcessingButton;

            // Process button does not follow the filmstrip docked/undocked state
            Rect buttonScreenRect = Rect.Empty;
            if (filmStripViewModel.IsFloating && floater.WindowState == WindowState.Minimized)
            {
                // When filmstrip is undocked window and minimized,
                //  top-left corner is the floater window itself
                var windowRect = new User32.RECT();
                User32.GetWindowRect(new WindowInteropHelper(floater).Handle, ref windowRect);
                // GetWindowRect reports device pixels; dividing by ScaleFactor gives
                // device-independent units, e.g. Left 300 at scale 1.5 becomes 200.
                buttonScreenRect = new Rect(new Point(windowRect.Left, windowRect.Top).Scale(1f / ScreenHelper.Instance.ScaleFactor), processingButton.RenderSize);
            }
            else if (filmStrip.IsVisible)
            {
                if (filmStrip.FilmstripToolbarPanel.HasOverflow && !(processingButton.Parent is Solvanex.UI.Controls.HorizontalDockPanel))
                {
                    var overflowButton = filmStrip.FilmstripToolbarPanel.OverflowButton;
                    // An invisible overflow button leaves the result as Rect.Empty.
                    if (overflowButton.IsVisible)
                    {
                        buttonScreenRect = new Rect(ScreenHelper.Instance.PointToScreenForCurrentDpi(overflowButton, new Point(0, 0)), overflowButton.RenderSize);
                    }
                }
                else
                {
                    buttonScreenRect = new Rect(ScreenHelper.Instance.PointToScreenForCurrentDpi(processingButton, new Point(0, 0)), processingButton.RenderSize);
                }
            }
            else
            {
                var filmStripSplitterRect = GetFilmStripSplitterRect();
                var logicalButtonRect = new Rect(ScreenHelper.Instance.PointToScreenForCurrentDpi(processingButton, new Point(0, 0)), processingButton.RenderSize);
                // The splitter rect is Empty when the splitter is hidden, and then the result
                // stays Empty.
                if (filmStripSplitterRect != Rect.Empty)
                {
                    var location = new Point(filmStripSplitterRect.Left + filmStripSplitterRect.Width, filmStripSplitterRect.Top);
                    // A button that has never been measured has an empty size, so 28 by 24 stands
                    // in.
                    var size = logicalButtonRect.Size.IsEmpty ? new Size(28, 24) : logicalButtonRect.Size;
                    buttonScreenRect = new Rect(location, size);
                }
            }
            return buttonScreenRect;
        }

        /// <summary>
        /// The position is relative to the strip; with absolute it is converted to DPI-aware screen
        /// coordinates.
        /// </summary>
        public Point GetMouseEventPosition(MouseEventArgs e, bool absolute)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));

            var point = e.GetPosition(filmStrip);
            if (absolute)
            {
                point = ScreenHelper.Instance.PointToScreenForCurrentDpi(filmStrip, point);
            }

            return point;
        }

        public Point GetScreenCursorPosition()
        {
            // The WinForms cursor position is returned without any DPI scaling, unlike the points
            // from the other methods.
            var cursorPosition = System.Windows.Forms.Cursor.Position;
            return new Point(cursorPosition.X, cursorPosition.Y);
        }

        public bool IsToolbarRaisedEvent(RoutedEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));

            // True only when the toolbar border is the source and the original source is not a
            // Path shape, so hits on drawn glyphs are excluded.
            return filmStrip.FilmstripToolbarBorder == e.Source && !(e.OriginalSource is Path);
        }

        public void HandleArrowKeyPress(Key key)
        {
            var presentationSource = Keyboard.PrimaryDevice.ActiveSource;
            if (presentationSource == null) throw new InvalidOperationException("ActiveSource should not be null when handling key press event");

            // Builds a synthetic PreviewKeyDown with timestamp 0 and raises it straight on the
            // list view, as if the key had been pressed there.
            var keyArgs = new KeyEventArgs(Keyboard.PrimaryDevice, presentationSource, 0, key);
            keyArgs.RoutedEvent = Keyboard.PreviewKeyDownEvent;
            filmStrip.FilmStripListView.RaiseEvent(keyArgs);
        }

        /// <summary>
        /// Sets IsFloating before placing and sizing the frame; the window state is applied last,
        /// after the bounds.
        /// </summary>
        public void Undock(Rect bounds, WindowState windowState)
        {
            filmStripViewModel.IsFloating = true;

            floater.Left = bounds.Left;
            floater.Top = bounds.Top;
            floater.Width = bounds.Width;
            floater.Height = bounds.Height;
            floater.WindowState = windowState;

            filmStripViewModel.ScrollToPrimarySelectedItem();
        }

        /// <summary>
        /// Records the window and its strip, wraps the strip in a new frame, then copies bindings
        /// onto the main window and the frame.
        /// </summary>
        public void SetOwner(MainWindow owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            mainWindow = owner;
            filmStrip = owner.DopFilmStrip;
            floater = new FilmStripFrame(filmStrip);

            ShareBindings();
        }

        private Rect GetFilmStripSplitterRect()
        {
            var splitter = mainWindow.FilmStripSplitter;
            var rect = Rect.Empty;
            if (splitter.IsVisible)
            {
                rect = new Rect(ScreenHelper.Instance.PointToScreenForCurrentDpi(splitter, new Point(0, 0)), splitter.RenderSize);
            }
            return rect;
        }


        private void InternalCollapsePlaceholder(bool storeSize)
        {
            var fsRow = mainWindow.FilmStripRow;
            fsRow.MaxHeight = 0;
            fsRow.MinHeight = mainWindow.GridHSplitterContainer.ActualHeight;

            // The current height is read before being zeroed so it can be saved;
            // InternalExpandPlaceholder reads it back when restoreSize is true.
            double h = fsRow.Height.Value;
            fsRow.Height = new GridLength(0);
            if (storeSize)
            {
                LandeZa.OpticsPro.Properties.Settings.Default.UserDefaultFilmStripHeight = h;
                LandeZa.OpticsPro.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The strip must leave the frame's Content before it is added to the grid, because a WPF
        /// element can have only one logical parent.
        /// </summary>
        private void InternalDock()
        {
            var gridContainer = mainWindow.gridMainContainer;
            mainWindowService.TopMostWindow = null;

            floater.QuickHide();
            floater.Content = null;

            // EndLayoutEdit sits in finally so a failure while re-adding the strip cannot leave
            // the layout edit open.
            mainWindowService.BeginLayoutEdit();
            try
            {
                gridContainer.Children.Add(filmStrip);
                filmStripViewModel.IsFloating = false;
                filmStripViewModel.View.Refresh();
                ExpandPlaceholder(false);
            }
            finally
            {
                mainWindowService.EndLayoutEdit();
            }

            mainWindow.Focus();
            filmStrip.TakeKeyboardFocus();
        }

        /// <summary>
        /// With restoreSize, the height becomes the saved value, which the limits keep within 161
        /// to 303, e.g. a saved 400 lays out at 303.
        /// </summary>
        private void InternalExpandPlaceholder(bool restoreSize)
        {
            mainWindow.FilmStripRow.MaxHeight = MaxFilmStripHeight;
            mainWindow.FilmStripRow.MinHeight = MinFilmStripHeight;

            if (restoreSize)
            {
                mainWindow.FilmStripRow.Height = new GridLength(LandeZa.OpticsPro.Properties.Settings.Default.UserDefaultFilmStripHeight);
            }
        }

        private void InternalUndock()
        {
            // The frame is shown and owned only the first time, while its Owner is still null.
            if (floater.Owner == null)
            {
                floater.Show();
                floater.Owner = mainWindow;
            }

            mainWindowService.TopMostWindow = floater;

            var gridContainer = mainWindow.gridMainContainer;

            mainWindowService.BeginLayoutEdit();
            try
            {
                // Removed from the grid before becoming the frame's Content, for the same
                // single-parent reason as in InternalDock.
                gridContainer.Children.Remove(filmStrip);
                CollapsePlaceholder();
            }
            finally
            {
                mainWindowService.EndLayoutEdit();
            }

            floater.BeginInit();
            try
            {
                floater.Content = filmStrip;
            }
            finally
            {
                floater.EndInit();
            }

            filmStripViewModel.IsFloating = true;
            filmStripViewModel.View.Refresh();
            floater.QuickShow();

            DelayTakeKeyboardFocus();
        }

        /// <summary>
        /// Waits 100 ms on a pool thread, then runs TakeKeyboardFocus synchronously on the UI
        /// thread, after the frame has been shown.
        /// </summary>
        private void DelayTakeKeyboardFocus()
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(100);
                DispatcherHelper.Instance.DispatchSync(() => filmStrip.TakeKeyboardFocus(), DispatcherPriority.Normal);
            });
        }

        private void ShareBindings()
        {
            ShareBindingsWithMainWindow();
            ShareBindingsWithFloater();
        }

        /// <summary>
        /// Adds each strip binding whose command the main window does not bind yet. The check uses
        /// a snapshot taken before the loop, so two strip bindings for one command are both added.
        /// </summary>
        private void ShareBindingsWithMainWindow()
        {
            var mainWindowInputBindings = mainWindow.InputBindings.Cast<InputBinding>().ToArray();
            foreach (InputBinding binding in filmStrip.InputBindings)
            {
                if (!mainWindowInputBindings.Any(x=> x.Command == binding.Command))
                    mainWindow.InputBindings.Add(binding);
            }

            var mainWindowCommandBindings = mainWindow.CommandBindings.Cast<CommandBinding>().ToArray();
            foreach (CommandBinding binding in filmStrip.CommandBindings)
            {
                if (!mainWindowCommandBindings.Any(x=>x.Command == binding.Command))
                    mainWindow.CommandBindings.Add(binding);
            }
        }

        /// <summary>
        /// For each strip binding, removes the first main-window binding with the same command,
        /// which may be one the main window had of its own.
        /// </summary>
        private void UnshareBindingsWithMainWindow()
        {
            var mainWindowInputBindings = mainWindow.InputBindings.Cast<InputBinding>().ToArray();
            foreach (InputBinding binding in filmStrip.InputBindings)
            {
                var existingBinding = mainWindowInputBindings.FirstOrDefault(x => x.Command == binding.Command);
                if (existingBinding != null)
                    mainWindow.InputBindings.Remove(existingBinding);
            }

            var mainWindowCommandBindings = mainWindow.CommandBindings.Cast<CommandBinding>().ToArray();
            foreach (CommandBinding binding in filmStrip.CommandBindings)
            {
                var existingBinding = mainWindowCommandBindings.FirstOrDefault(x => x.Command == binding.Command);
                if (existingBinding != null)
                    mainWindow.CommandBindings.Remove(existingBinding);
            }
        }

        /// <summary>
        /// Also binds the export commands from the ExportCommandsViewModel provider onto the frame.
        /// </summary>
        private void ShareBindingsWithFloater()
        {
            // Do not share input bindings as floater bindings would then\nbe duplicated and shortcuts would be triggered twice.
            // Process command will be triggered with focus data in this case
            foreach (CommandBinding binding in filmStrip.CommandBindings)
            {
                floater.CommandBindings.Add(binding);
            }

            CommandBinder.BindCommandsFromProvider<ExportCommandsViewModel>(floater, null);
        }

        private void SwitchSplitterVisibility(bool isVisible)
        {
            mainWindow.GridHSplitterContainer.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            mainWindow.FilmStripSplitter.Visibility = mainWindow.FilmStripSplitter.Visibility;
        }

        /// <summary>
        /// Only IsFloating changes are handled; the string must match the property name the view
        /// model raises.
        /// </summary>
        private void FilmStripViewModel_OnPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsFloating")
            {
                if (filmStripViewModel.IsFloating)
                {
                    InternalUndock();
                }
                else
                {
                    InternalDock();
                }

                filmStrip.Visibility = Visibility.Visible;
                filmStrip.SaveSettings();
            }
        }
    }
}
