/*
 * Implements the horizon mode of the keystoning preview, in which the user drags a line over the
 * image and the tool context then uses that line to level the horizon. All drag state lives in a
 * KeystoningToolContext created per display area. MouseDown stores the start point, in image
 * coordinates, in both Points[0] and Points[1], MouseMove moves Points[1], and
 * PostRenderAreaInContext draws the line between them. MouseUp raises a PreviewToolRoutedEvent
 * with tracking false and then clears AreaDown to end the drag. HandleRoutedEvent is where
 * ApplyHorizon is called, after a minimum drag distance is met.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Solvanex.Correction.Keystoning.PreviewTools
{
    using System;
    using PelveNex.GPU;
    using PelveNex.UI.Tools;
    using PelveNex.UI.UI.GPU;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Modes;
    using PelveNex.UI.UI.Viewing.Tools;
    using PelveNex.UI.Viewing.Tools;
    using System.Windows.Media.Imaging;
    using System.Windows.Forms;
    using Solvanex.Correction.Keystoning.View;
    using Cursors=System.Windows.Forms.Cursors;

    public class HorizonPreviewTool : PreviewTool
    {
        /// <summary>
        /// Icon cached for all instances and filled on first use by BuildToolIcon.
        /// </summary>
        static ImageSource icon;

        public HorizonPreviewTool()
            : base(KeystoningModes.KeystoningModeHorizon)
        {
        }

        public override bool AffectsToolControlBar()
        {
            return true;
        }

        /// <summary>
        /// The control bar holds no settings of its own, so only the icon and the localized label
        /// identify the mode.
        /// </summary>
        public override void BuildToolControlBar(out FrameworkElement controlBar, out string label, out ImageSource retIcon)
        {
            retIcon = BuildToolIcon();
            controlBar = EmptyToolControlBar();
            label = Properties.Resources.MenuHorizon;
        }

        public override System.Windows.Forms.Cursor GetCursor(DisplayArea displayArea, Point mousePoint, PreviewToolContext toolContext)
        {
            return Cursors.Hand;
        }

        public override bool HandleRoutedEvent(PreviewToolContext toolContext, bool tracking)
        {
            // Other context types, or a context with no active area, are left unhandled by
            // returning false.
            var context = toolContext as KeystoningToolContext;
            if (context == null || context.AreaDown == null) return false;

            // Movements no longer than the system drag width count as clicks and apply nothing.
            // With a drag width of 4, a move from (10,10) to (12,12) is about 2.8 long and is
            // ignored.
            if (Math.Abs(Point.Subtract(context.PtDown, context.PtCurrent).Length) <= SystemInformation.DragSize.Width) return false;

            // The tracking flag is passed through unchanged; MouseUp raises the event with false.
            context.ApplyHorizon(tracking);

            return true;
        }

        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription, bool isSplitView)
        {
            // Outside split view every area takes the tool. In split view only the area showing
            // the uncorrected image does, so the line is drawn on the source image.
            if (!isSplitView) return true;
            return !modeDescription.IsCorrected;
        }

        public override bool MouseDown(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            // Only the left button starts a line. This method also expects AreaDown to be set
            // already and returns false otherwise.
            if (toolContext.MouseButton != System.Windows.Forms.MouseButtons.Left) return false;
            var context = toolContext as KeystoningToolContext;
            if (context == null || context.AreaDown == null) return false;

            // In multi-area mode, a press on the corrected item cancels the drag by clearing
            // AreaDown, so the move, render and routed-event handlers all skip it afterwards.
            if (displayArea.MultiAreaMode && displayArea.IsCorrectedItem()) {
                context.AreaDown = null;
                return false;
            }

            // Both ends start at the pressed point, so the line has zero length until the pointer
            // moves. If the screen point does not map onto the image, the points keep their old
            // values and nothing refreshes, yet the press is still claimed.
            if (context.AreaDown.ZoomManager.ScreenToImage(mousePoint, ref context.Points[0])) {
                context.Points[1] = context.Points[0];
                gpuControl.Refresh();
            }

            return true;
        }

        public override bool MouseMove(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            var context = toolContext as KeystoningToolContext;
            if (context == null || context.AreaDown == null) return false;

            // Only the end point follows the pointer, and Invalidate schedules the repaint that
            // redraws the line. A point that does not map onto the image leaves the end unchanged
            // and returns false.
            if (context.AreaDown.ZoomManager.ScreenToImage(mousePoint, ref context.Points[1])) {
                gpuControl.Invalidate();
                return true;
            }
            return false;
        }

        public override bool MouseUp(MouseButtons buttons, Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            base.MouseUp(buttons, mousePoint, displayArea, toolContext, gpuControl);

            // The event is raised before AreaDown is cleared, because HandleRoutedEvent returns
            // false once AreaDown is null.
            var e = new PreviewToolRoutedEventArgs(toolContext, false, this, PreviewTool.PreviewToolRoutedEvent);
            gpuControl.Host.RaiseEvent(e);

            var context = toolContext as KeystoningToolContext;
            if (context != null && context.AreaDown != null) {
                context.AreaDown = null;
            }

            // Repainting after AreaDown is cleared removes the line, since PostRenderAreaInContext
            // draws only while AreaDown is set.
            gpuControl.Invalidate();
            return true;
        }

        public override bool PostRenderAreaInContext(System.Windows.Media.Color backgroundColor, DisplayArea displayArea, PreviewToolContext toolContext, PelveNex.GPU.Connection gpuConnection, GpuControl gpuControl)
        {
            base.PostRenderAreaInContext(backgroundColor, displayArea, toolContext, gpuConnection, gpuControl);
            var context = toolContext as KeystoningToolContext;
            // The line is drawn only on the area where the drag started.
            if (context != null && context.AreaDown != null && (context.AreaDown == displayArea)) {
                var rect = context.AreaDown.DisplayRect;
                var displayRect = new Rect2D((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
                var start = new Vector2D((float)context.Points[0].X, (float)context.Points[0].Y);
                var end = new Vector2D((float)context.Points[1].X, (float)context.Points[1].Y);
                var color = System.Windows.Media.Color.FromArgb(127, 0, 255, 255);
                var startScreen = new Vector2D();
                var endScreen = new Vector2D();

                // The points are kept in image coordinates so that they stay attached to the image
                // under zoom. On each render they are mapped back to screen space, and the line is
                // clipped to the area's display rectangle.
                displayArea.ZoomManager.ImageToScreen(start, ref startScreen);
                displayArea.ZoomManager.ImageToScreen(end, ref endScreen);
                gpuConnection.DrawLineClipped(startScreen, endScreen, 1f, color, 0xF0F0F0F0U, 1f, displayRect);
            }
            return true;
        }

        public override PreviewToolContext CreateContext(DisplayArea displayArea)
        {
            return this.CreateKeystoningContext(displayArea);
        }

        public override bool ResetToDefault(PreviewToolContext toolContext, GpuControl gpuControl)
        {
            var context = toolContext as KeystoningToolContext;
            // Any other context type is reported as not reset.
            if (context == null) return false;

            context.ResetHorizon();
            return true;
        }

        protected static ImageSource BuildToolIcon()
        {
            // Loaded once from the assembly's pack resource and then reused.
            if (icon == null) {
                icon = new BitmapImage(new Uri("pack://application:,,,/Dop.Correction.Keystoning;Component/Resources/horizon_mode_up.png"));
            }
            return icon;
        }

        protected KeystoningToolContext CreateKeystoningContext(DisplayArea displayArea)
        {
            var context = new KeystoningToolContext(displayArea);
            // Each new context carries the horizon help text as its tooltip.
            context.SetTooltip(Properties.Resources.HorizonHelpTip);
            return context;
        }
    }
}
