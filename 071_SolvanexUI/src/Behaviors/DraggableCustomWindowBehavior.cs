/*
 * Lets a borderless WPF window be moved, maximized and restored through a chosen element, set as
 * the attached DragSourceControl property on the window. Setting the property builds a
 * DraggableWindow that hooks the window's mouse and Closed events and is kept in a static map
 * keyed by the window; changing or clearing the property disposes the previous one. A left press
 * that lands exactly on the drag element arms a drag, and the next mouse move of at least one unit
 * hands control to Window.DragMove, first restoring a maximized window under the pointer.
 * Double-clicking the element toggles maximize, and plain mouse moves over a maximized window can
 * reveal an auto-hiding taskbar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using PelveNex.Interop;
using Solvanex.UI.TaskBar;
using System.Windows.Forms;
using Point = System.Windows.Point;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Solvanex.UI.Behaviors
{
    public class DraggableCustomWindowBehavior
    {
        /// <summary>
        /// Holds one DraggableWindow per window so it can be disposed when the property changes;
        /// entries leave only through a null property value or the window's Closed event, and until
        /// then the map keeps the window referenced.
        /// </summary>
        private static readonly Dictionary<Window, DraggableWindow> DraggableWindows = new Dictionary<Window, DraggableWindow>();

        /// <summary>
        /// The change callback acts only when the target is a Window; on any other object the value
        /// is stored but nothing is hooked.
        /// </summary>
        public static readonly DependencyProperty DragSourceControlProperty = DependencyProperty.RegisterAttached(
            "DragSourceControl", typeof(FrameworkElement), typeof(DraggableCustomWindowBehavior),
            new PropertyMetadata(null, OnDragSourceControlChanged));

        public static FrameworkElement GetDragSourceControl(Window window)
        {
            return (FrameworkElement)window.GetValue(DragSourceControlProperty);
        }

        public static void SetDragSourceControl(Window window, FrameworkElement value)
        {
            window.SetValue(DragSourceControlProperty, value);
        }

        private static void OnDragSourceControlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is Window window)
            {
                // Disposing the existing handler first unhooks its events, so replacing the drag
                // element never leaves two handlers reacting to the same mouse events.
                if (DraggableWindows.TryGetValue(window, out DraggableWindow draggableWindow))
                    draggableWindow.Dispose();
                if (args.NewValue != null)
                {
                    draggableWindow = new DraggableWindow(window, (FrameworkElement)args.NewValue);
                    DraggableWindows[window] = draggableWindow;
                }
                else
                {
                    // Clearing the property drops the map entry; any earlier handler was already
                    // disposed just above.
                    DraggableWindows.Remove(window);
                }
            }
        }

        /// <summary>
        /// Internal class that manages dragging of window without window bar
        /// </summary>
        private class DraggableWindow : IDisposable
        {
            private readonly Window window;
            private readonly FrameworkElement dragControl;
            /// <summary>
            /// Last pointer position seen while a drag is armed; IsDragValid measures movement
            /// against it.
            /// </summary>
            private Point startMovePosition;
            /// <summary>
            /// Set by a qualifying left press on the drag element and cleared by button release or
            /// just before DragMove starts; moves try to drag only while it is true.
            /// </summary>
            private bool isDragMoveAvailable;

            /// <summary>
            /// Together with the horizontal constant, a move counts as a drag once either axis has
            /// changed by at least 1 since the last armed move.
            /// </summary>
            private const int MinimumVerticalDragDistance = 1;
            private const int MinimumHorizontalDragDistance = 1;
            
            /// <summary>
            /// Keeps track of a <see cref="Window"/>, which handles Drag-n-Drop within the management scope of a <see cref="DraggableWindow"/>.
            /// </summary>
            public DraggableWindow(Window window, FrameworkElement dragControl)
            {
                if (window == null)
                    throw new ArgumentNullException("window");
                if (dragControl == null)
                    throw new ArgumentNullException("dragControl");

                this.window = window;
                this.dragControl = dragControl;
                this.RegisterWindowEvents();
            }
            
            /// <summary>
            /// Disposes the DraggableWindow and unregister it's event handler.
            /// </summary>
            public void Dispose()
            {
                this.UnregisterWindowEvents();
            }

            #region Drag-n-drop
            private void RegisterWindowEvents()
            {
                this.window.MouseMove += OnMouseMove;
                this.window.PreviewMouseDoubleClick += OnPreviewMouseDoubleClick;
                this.window.PreviewMouseDown += OnPreviewMouseDown;
                this.window.PreviewMouseUp += OnPreviewMouseUp;
                // Subscribing to Closed lets the handler unhook itself and leave the static map
                // without the property being cleared.
                this.window.Closed += OnWindowClosed;
            }

            private void OnWindowClosed(object sender, EventArgs e)
            {
                // Unhooks all events first, then drops the map entry so the closed window is no
                // longer held by the map.
                this.Dispose();
                DraggableWindows.Remove(this.window);
            }

            private void UnregisterWindowEvents()
            {
                this.window.MouseMove -= OnMouseMove;
                this.window.PreviewMouseDoubleClick -= OnPreviewMouseDoubleClick;
                this.window.PreviewMouseDown -= OnPreviewMouseDown;
                this.window.PreviewMouseUp -= OnPreviewMouseUp;
                this.window.Closed -= OnWindowClosed;
            }

            private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
            {
                // Arms only for a left press with right and middle up, and only when the element
                // that received the press is the drag element itself; a press on one of its
                // children has a different OriginalSource and does not arm.
                if (e.LeftButton == MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed
                    && e.MiddleButton != MouseButtonState.Pressed && e.OriginalSource.Equals(this.dragControl))
                {
                    this.isDragMoveAvailable = true;
                }
            }

            private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
            {
                // Disarms once the left button is no longer down, whichever button was released.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    this.isDragMoveAvailable = false;
                }
            }

            private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                // Same OriginalSource test as the press handler; the event is marked handled so
                // the double click goes no further.
                if (e.OriginalSource.Equals(this.dragControl))
                {
                    this.window.WindowState = this.window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                    e.Handled = true;
                }
            }

            /// <summary>
            /// Handles the mouse move manipulations, fires when the mouse is moved.
            /// </summary>
            private void OnMouseMove(object sender, MouseEventArgs e)
            {
                // Read on every move, also when not dragging, because the taskbar check below
                // needs it too.
                Point newMousePosition = User32.GetScreenMousePosition();
                if (e.LeftButton == MouseButtonState.Pressed && this.isDragMoveAvailable)
                {
                    if (e.OriginalSource.Equals(this.dragControl) && this.IsDragValid(newMousePosition))
                    {
                        this.HandleWindowDrag(newMousePosition, e);
                    }
                    // Updated on every armed move, even one too small to drag, so IsDragValid
                    // always compares with the latest position.
                    this.startMovePosition = newMousePosition;
                }
                else if (e.RightButton != MouseButtonState.Pressed && e.MiddleButton != MouseButtonState.Pressed)
                {
                    this.HandleMouseMoveForTaskBar(newMousePosition);
                }
            }

            private void HandleWindowDrag(Point mousePosition, MouseEventArgs mouseEventArgs)
            {
                // Window.DragMove needs the left button down, so the whole drag is skipped
                // otherwise.
                if (mouseEventArgs.LeftButton == MouseButtonState.Pressed)
                {
                    // A maximized window is first placed under the pointer and set to Normal, so
                    // DragMove carries the restored size. With ActualWidth 1920 and
                    // RestoreBounds.Width 800: pointer at x 100 keeps 100 from the left edge; at
                    // 1850 the right distance is 70, so Left is mouse X minus 730; at 960 the
                    // nearest distance is not under 400, so the window is centred at mouse X minus
                    // 400.
                    if (this.window.WindowState == WindowState.Maximized)
                    {
                        // Mouse positions
                        Point xMouseOnSize = mouseEventArgs.GetPosition(this.window);

                        // Mouse positions relativ to the window
                        double xWindowMousePosition = xMouseOnSize.X;
                        double xDistanceToRightBorder = this.window.ActualWidth - xMouseOnSize.X;
                        bool closerToLeftBorder = xWindowMousePosition < xDistanceToRightBorder;

                        double nearestDistance = Math.Min(xWindowMousePosition, xDistanceToRightBorder);
                        double leftPosition;

                        // Left side is nearest, this code also handles equal distances.
                        if (nearestDistance < (this.window.RestoreBounds.Width / 2))
                        {
                            if (closerToLeftBorder)
                            {
                                leftPosition = mousePosition.X - nearestDistance;
                            }
                            else
                            {
                                leftPosition = mousePosition.X - (this.window.RestoreBounds.Width - nearestDistance);
                            }
                        }
                        else
                        {
                            leftPosition = mousePosition.X - (this.window.RestoreBounds.Width / 2);
                        }

                        this.window.Left = leftPosition;
                        // Keeps the pointer's vertical offset inside the window unchanged.
                        this.window.Top = mousePosition.Y - xMouseOnSize.Y;
                        // Switched to Normal only after Left and Top are set.
                        this.window.WindowState = WindowState.Normal;
                    }

                    this.isDragMoveAvailable = false; // reset dragMoveAvailable to avoid exceptions
                    this.window.DragMove();
                }
            }

            private void HandleMouseMoveForTaskBar(Point mousePosition)
            {
                // Acts only for a maximized window while the taskbar is set to auto-hide.
                if (this.window.WindowState == WindowState.Maximized && Taskbar.Instance.AutoHide)
                {
                    Rectangle taskbarBounds = Taskbar.Instance.Bounds;
                    // The pointer and the taskbar's top-left corner are each mapped to a screen,
                    // and the edge test runs only when both are on the same screen, so an edge on
                    // another monitor does not reveal it.
                    Screen windowScreen = Screen.FromPoint(new System.Drawing.Point((int)mousePosition.X, (int)mousePosition.Y));
                    Screen taskbarScreen = Screen.FromPoint(taskbarBounds.Location);

                    bool show = false;

                    // Left, right and bottom edges accept a band as wide as the system non-client
                    // frame thickness, the top edge only 1 unit; with the taskbar at the bottom,
                    // Bounds.Bottom 1080 and a bottom thickness of 8, any Y of 1072 or more
                    // reveals it.
                    var windowMargin = SystemParameters.WindowNonClientFrameThickness;

                    if (windowScreen.Equals(taskbarScreen))
                    {
                        switch (Taskbar.Instance.Position)
                        {
                            // An Unknown position never reveals the taskbar, while a value outside
                            // the listed ones throws.
                            case TaskbarPosition.Unknown:
                                break;

                            case TaskbarPosition.Left:
                                show = mousePosition.X <= (windowScreen.Bounds.Left + windowMargin.Left);
                                break;

                            case TaskbarPosition.Top:
                                show = mousePosition.Y <= windowScreen.Bounds.Top + 1;
                                break;

                            case TaskbarPosition.Right:
                                show = mousePosition.X >= (windowScreen.Bounds.Right - windowMargin.Right);
                                break;

                            case TaskbarPosition.Bottom:
                                show = mousePosition.Y >= windowScreen.Bounds.Bottom - windowMargin.Bottom;
                                break;
                            default:
                                throw new NotSupportedException("Unknown taskbar position");
                        }
                    }

                    if (show)
                        Taskbar.Instance.Show();
                }
            }

            private bool IsDragValid(Point position)
            {
                // Either axis reaching its minimum is enough, so a 1-unit horizontal move with no
                // vertical change still counts as a drag.
                Vector moveVector = position - this.startMovePosition;
                return Math.Abs(moveVector.X) >= MinimumHorizontalDragDistance
                       || Math.Abs(moveVector.Y) >= MinimumVerticalDragDistance;
            }
            #endregion Drag-n-drop
        }
    }
}
