/*
 * Implements a preview zoom tool with two gestures on a display area. A left click zooms by a
 * factor of 1.5 around the clicked image point, and a left drag outlines a rectangle that is then
 * zoomed to fit the view. Holding LeftShift or LeftCtrl makes a click zoom out and selects the
 * zoom-out cursor. Per-area state lives in a ZoomToolContext: MouseDown records the start point in
 * image coordinates, MouseMove updates the current point and repaints, and PostRenderAreaInContext
 * draws the cyan outline. MouseUp then decides between click and drag and raises ChangeZoomEvent
 * on the host with the target point and scale.
 */
#region Usings

using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Key = System.Windows.Input.Key;
using PelveNex.GPU;
using System.Windows.Forms;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using PelveNex.UI.Controls;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;

#endregion

namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.ZoomTool
{
    public class ZoomTool : PreviewTool
    {
        #region Static Fields

        /// <summary>
        /// A static scratch point shared by all instances; MouseUp writes the zoom target into it
        /// just before raising the event.
        /// </summary>
        private static Point tempPoint;
        private static Point tempPoint2;

        #endregion

        #region Fields

        /// <summary>
        /// GetCursor falls back to Cursors.Default if the chosen cursor is null.
        /// </summary>
        private readonly Cursor cursorLess = LandeZaCursors.CreateCursorFromBitmap(Properties.Resources.ico_zoom_less);
        private readonly Cursor cursorMore = LandeZaCursors.CreateCursorFromBitmap(Properties.Resources.ico_zoom_more);

        /// <summary>
        /// Reused buffers for the drag outline: four corners in image space, and their screen
        /// positions plus a fifth slot that repeats the first so the outline closes.
        /// </summary>
        private readonly Vector2D[] tempTab = new[] { new Vector2D(), new Vector2D(), new Vector2D(), new Vector2D() };
        private readonly Vector2D[] tempTransTab = new[] { new Vector2D(), new Vector2D(), new Vector2D(), new Vector2D(), new Vector2D() };

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructs an instance of the zoom tool.
        /// </summary>
        public ZoomTool()
            : base(null)
        {
            ItemDependant = false;
        }

        #endregion

        #region Public Methods

        public override bool AffectsToolControlBar
        {
            get
            {
                return false;
            }
        }

        public override FrameworkElement GetToolControlBar()
        {
            return null;
        }

        public override PelveNex.UI.Interfaces.IPreviewToolCommandDescriptor CommandDescriptor { get; } = new PreviewToolCommandDescriptor();

        /// <summary>
        /// Each display area gets a ZoomToolContext; the handlers below cast back to it and do
        /// nothing when the cast fails.
        /// </summary>
        public override PreviewToolContext CreateContext(DisplayArea area)
        {
            return new ZoomToolContext(new Point(0, 0), area);
        }

        /// <summary>
        /// Shows Cursors.No when the selected direction is already at its limit, such as zoom-in
        /// with ScaleFactor equal to ZoomMax; the comparison is exact, so a scale just below the
        /// limit still gets the zoom cursor.
        /// </summary>
        public override Cursor GetCursor(GpuControl gpuControl, DisplayArea area, System.Windows.Point mousePoint, PreviewToolContext ctx)
        {
            var isZoomOut = IsZoomOut();
            if (isZoomOut && area.ZoomManager.ScaleFactor == area.ZoomManager.ZoomMin)
            {
                return Cursors.No;
            }

            if (!isZoomOut && area.ZoomManager.ScaleFactor == area.ZoomManager.ZoomMax)
            {
                return Cursors.No;
            }

            var cursor = isZoomOut ? cursorLess : cursorMore;
            return cursor ?? Cursors.Default;
        }

        public override bool IsAreaActiveForModeElement(PelveNex.UI.UI.Viewing.Modes.ModeDescriptorElement modeDescription)
        {
            return true;
        }

        public override bool IsModeCompatible(PelveNex.UI.Viewing.Modes.PreviewMode mode)
        {
            return true;
        }

        /// <summary>
        /// IsZoomOut reads the Shift and Ctrl keys, and GetCursor depends on it, so pressing either
        /// left-hand key clears the control's cursor.
        /// </summary>
        public override bool KeyDown(PreviewToolContext context, Key key, GpuControl gpuControl)
        {
            switch (key)
            {
                case Key.LeftShift:
                case Key.LeftCtrl:
                    {
                        if (gpuControl != null)
                        {
                            gpuControl.Cursor = null;
                        }

                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Mirrors KeyDown, so the cursor is also cleared on release; the right-hand Shift and Ctrl
        /// keys are handled neither here nor in IsZoomOut.
        /// </summary>
        public override bool KeyUp(PreviewToolContext context, Key key, GpuControl gpuControl)
        {
            switch (key)
            {
                case Key.LeftShift:
                case Key.LeftCtrl:
                    {
                        if (gpuControl != null)
                        {
                            gpuControl.Cursor = null;
                        }

                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Only the left button starts a gesture. If the image conversion fails,
        /// m_fMouseDownReceived stays unset and MouseUp ignores the release.
        /// </summary>
        public override bool MouseDown(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl gpuControl)
        {
            if (context.MouseButton != System.Windows.Forms.MouseButtons.Left)
            {
                return false;
            }

            var ctx = context as ZoomToolContext;
            if (ctx == null || (ctx.AreaDown == null))
            {
                return false;
            }

            // Make mouse point relative to the viewport
            mousePoint.X -= area.DisplayRect.X;
            mousePoint.Y -= area.DisplayRect.Y;

            // Convert mouse point to image point
            if (!area.ZoomManager.ScreenToImage(mousePoint, ref ctx.m_ptDownImage))
            {
                return false;
            }

            // Save drag Start point in image coordinates
            ctx.m_ptCurrentImage = ctx.m_ptDownImage;
            ctx.m_fMouseDownReceived = true;
            return true;
        }

        public override bool MouseMove(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl gpuControl)
        {
            var ctx = context as ZoomToolContext;
            if (ctx == null || (ctx.AreaDown == null))
            {
                return false;
            }

            // We can't zoom in anymore
            if ((ctx.AreaDown.ZoomManager.ScaleFactor == ctx.AreaDown.ZoomManager.ZoomMax) && !IsZoomOut())
            {
                // At ZoomMax with zoom-in selected, the move is consumed without updating the
                // current point, so the outline stays where it was.
                return true;
            }

            // Convert mouse point to image point
            GetClippedMouse(ctx.AreaDown, mousePoint, ref ctx.m_ptMousePtClipped);
            // The pointer is first clamped to the display rectangle and then made
            // viewport-relative, so the drag corner cannot leave the visible area.
            ctx.m_ptMousePtClipped.X -= ctx.AreaDown.DisplayRect.X;
            ctx.m_ptMousePtClipped.Y -= ctx.AreaDown.DisplayRect.Y;
            if (!ctx.AreaDown.ZoomManager.ScreenToImage(ctx.m_ptMousePtClipped, ref ctx.m_ptCurrentImage))
            {
                return false;
            }

            // Repainting makes PostRenderAreaInContext redraw the outline at the new current
            // point.
            gpuControl.Invalidate();
            return true;
        }

        public delegate void ZoomViewPortRoutedEventHandler(object sender, ZoomViewportRoutedEventArgs e);

        /// <summary>
        /// A bubbling routed event owned by ZoomTool, raised on the GPU control's Host to request a
        /// zoom and viewport change.
        /// </summary>
        public static readonly RoutedEvent ChangeZoomEvent = EventManager.RegisterRoutedEvent("ChangeZoomEvent", RoutingStrategy.Bubble, typeof(ZoomViewPortRoutedEventHandler), typeof(ZoomTool));

        public override bool MouseUp(Point mousePoint, DisplayArea area, PreviewToolContext ctx, GpuControl gpuControl)
        {
            if (ctx.MouseButton != MouseButtons.Left)
            {
                return false;
            }

            var context = ctx as ZoomToolContext;
            if ((context == null) || (context.AreaDown == null))
            {
                return false;
            }

            // Test if over mouseDown was receive
            if (!context.m_fMouseDownReceived)
            {
                // A release with no recorded MouseDown, for example after a failed conversion, is
                // consumed without zooming.
                return true;
            }

            // We can't zoom in anymore
            if (context.AreaDown.ZoomManager.ScaleFactor == context.AreaDown.ZoomManager.ZoomMax && !IsZoomOut())
            {
                return true;
            }

            // Clearing the flag here ends the gesture before either branch runs, so the outline is
            // no longer drawn.
            context.m_fMouseDownReceived = false;

            // Convert mouse point to image point
            GetClippedMouse(context.AreaDown, mousePoint, ref context.m_ptMousePtClipped);

            // Click versus drag is decided in screen space from the clamped release point and the
            // context's PtDown. With a DragSize of 4×4, for example, an offset of (2, 1) counts as
            // a click and (6, 1) counts as a drag.
            var mouseOffset = context.m_ptMousePtClipped - context.PtDown;
            if ((Math.Abs(mouseOffset.X) < SystemInformation.DragSize.Width) && (Math.Abs(mouseOffset.Y) < SystemInformation.DragSize.Height))
            {
                // Zoom on point with current factor - perfom the display change
                var zoomFactor = IsZoomOut() ? 1 / GetZoomFactor() : GetZoomFactor();
                // The target scale is the current scale times 1.5 for zoom-in or divided by 1.5
                // for zoom-out; for example, 2.0 becomes 3.0 or about 1.33.
                var dFactor = context.AreaDown.ZoomManager.ScaleFactor * zoomFactor;
                mousePoint.X -= context.AreaDown.DisplayRect.X;
                mousePoint.Y -= context.AreaDown.DisplayRect.Y;
                var imgSize = context.AreaDown.GetItemSize();
                // This conversion uses the unclamped release point, together with the display and
                // item sizes, to find the image point under the cursor, which goes out with the
                // event as the zoom target.
                context.AreaDown.ZoomManager.ScreenToImage(context.AreaDown.DisplayRect.Size, imgSize, mousePoint, ref tempPoint);

                gpuControl.Host.RaiseEvent(new ZoomViewportRoutedEventArgs(ZoomViewportUse.ZoomAndViewport, context.AreaDown, tempPoint, dFactor, false, /*fRelativeCoefficient*/ ChangeZoomEvent));
                gpuControl.Invalidate();
                return true;
            }
            else
            {
                // Zoom on area with size from mouse coordinat - perfom the display change
                System.Windows.Size referenceSize;
                LandeZa.OpticsPro.Interfaces.ImageRotation referenceRotation;
                if (!context.AreaDown.GetReferenceSizeAndRotation(out referenceSize, out referenceRotation))
                {
                    return false;
                }
                // The rectangle runs from the down point to the current point last stored by
                // MouseMove, not to the release position, in image coordinates.
                var tempVector = context.m_ptDownImage - context.m_ptCurrentImage;

                double dFactorMax;
                // For an odd ImageRotation value, the rectangle's width and height are swapped to
                // match the display axes.
                if ((int)referenceRotation % 2 != 0)
                {
                    double temp = tempVector.X;
                    tempVector.X = tempVector.Y;
                    tempVector.Y = temp;
                }

                var dFactorX = context.AreaDown.DisplayRect.Width / Math.Abs((double)tempVector.X); //needed for optimized zoom factor
                var dFactorY = context.AreaDown.DisplayRect.Height / Math.Abs((double)tempVector.Y); //needed for optimized zoom factor
                // The smaller ratio makes the whole rectangle fit: an 800×600 display and a
                // 200×100 rectangle give 4 and 6, so 4. If one side is zero, double division gives
                // infinity and the other ratio is used.
                dFactorMax = Math.Min(dFactorX, dFactorY);
                // The zoom target is the rectangle's centre in image coordinates.
                tempPoint.X = (context.m_ptDownImage.X + context.m_ptCurrentImage.X) / 2;
                tempPoint.Y = (context.m_ptDownImage.Y + context.m_ptCurrentImage.Y) / 2;

                // The event is raised only when the scale would change, and this branch does not
                // call Invalidate.
                if (dFactorMax != context.AreaDown.ZoomManager.ScaleFactor)
                {
                    gpuControl.Host.RaiseEvent(new ZoomViewportRoutedEventArgs(ZoomViewportUse.ZoomAndViewport, context.AreaDown, tempPoint, dFactorMax, false, /*fRelativeCoefficient*/ ChangeZoomEvent));
                }

                return true;
            }
        }

        /// <summary>
        /// After the base rendering, the outline is drawn only while a gesture is active and the
        /// rectangle has non-zero width and height, so a purely horizontal or vertical drag draws
        /// nothing.
        /// </summary>
        public override bool PostRenderAreaInContext(Color backColor, DisplayArea area, PreviewToolContext context, Connection gpuConnection, GpuControl gpuControl)
        {
            base.PostRenderAreaInContext(backColor, area, context, gpuConnection, gpuControl);

            var ctx = context as ZoomToolContext;
            if (ctx == null)
            {
                return false;
            }

            var area8 = area.DisplayRect;
            var clip = new Rect2D((float)area8.X, (float)area8.Y, (float)area8.Width, (float)area8.Height);

            // Draw rectangle
            if (ctx.m_fMouseDownReceived)
            {
                if ((ctx.m_ptDownImage.X != ctx.m_ptCurrentImage.X) && (ctx.m_ptDownImage.Y != ctx.m_ptCurrentImage.Y))
                {
                    // Corners are filled in order around the rectangle: the down point, (current
                    // X, down Y), the current point, then (down X, current Y), so consecutive
                    // entries are adjacent corners.
                    tempTab[0].x = (float)ctx.m_ptDownImage.X;
                    tempTab[0].y = (float)ctx.m_ptDownImage.Y;
                    tempTab[2].x = (float)ctx.m_ptCurrentImage.X;
                    tempTab[2].y = (float)ctx.m_ptCurrentImage.Y;
                    tempTab[1].x = tempTab[2].x;
                    tempTab[1].y = tempTab[0].y;
                    tempTab[3].x = tempTab[0].x;
                    tempTab[3].y = tempTab[2].y;

                    for (var i = 0; i < tempTab.Length; i++)
                    {
                        area.ZoomManager.ImageToScreen(tempTab[i], ref tempTransTab[i]);
                        // ImageToScreen gives viewport-relative points, and adding the DisplayRect
                        // origin undoes the offset that MouseDown and MouseMove subtract.
                        tempTransTab[i].x += (float)area.DisplayRect.X;
                        tempTransTab[i].y += (float)area.DisplayRect.Y;
                    }

                    // Copying the first corner into the last slot closes the outline, so the loop
                    // draws four 1-pixel cyan edges clipped to the display rectangle.
                    tempTransTab[4] = tempTransTab[0];
                    for (var i = 0; i < (tempTransTab.Length - 1); i++)
                    {
                        gpuConnection.DrawLineClipped(tempTransTab[i], tempTransTab[i + 1], 1F, Colors.Cyan, clip);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Each coordinate is clamped to the display rectangle's edges; for example, with Left 100
        /// and Right 900, x 950 becomes 900 and x 40 becomes 100.
        /// </summary>
        private static void GetClippedMouse(DisplayArea area, Point mousePoint, ref Point clippedPoint)
        {
            clippedPoint.X = Math.Max(area.DisplayRect.Left, Math.Min(mousePoint.X, area.DisplayRect.Right));
            clippedPoint.Y = Math.Max(area.DisplayRect.Top, Math.Min(mousePoint.Y, area.DisplayRect.Bottom));
        }

        /// <summary>
        /// A fixed step for click zoom; MouseUp multiplies the scale by it or divides by it.
        /// </summary>
        private static double GetZoomFactor()
        {
            return 1.5;
        }

        /// <summary>
        /// The live keyboard state is read on every call, so the direction can change in the middle
        /// of a gesture.
        /// </summary>
        private static bool IsZoomOut()
        {
            return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.LeftCtrl);
        }

        #endregion
    }
}
