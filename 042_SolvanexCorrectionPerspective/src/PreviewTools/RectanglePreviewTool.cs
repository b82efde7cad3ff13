/*
 * Lets the user set the four perspective points by dragging out a rectangle on the preview.
 * MouseDown first tries to grab an existing point, then a line. If neither is hit and the press
 * lies inside the drawn image area, it records the press and enters BeginFreeDraw. MouseMove turns
 * that into FreeDraw once the pointer has moved far enough, anchoring point 0 at the press and
 * placing points 1 to 3 from the current pointer. In other drag modes it moves the selected
 * handle. The context and the toolbar view model share one line colour.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media.Imaging;

using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;

using Solvanex.Correction.Perspective.Context;
using Solvanex.Correction.Perspective.Properties;
using Solvanex.Correction.Perspective.ViewModel;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    /// <summary>
    /// PreviewTool which allows you to adjust perspective by drawing a rectangle.
    /// </summary>
    [ExportModuleType("RectanglePreviewTool", typeof(IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RectanglePreviewTool : MultiPointsPreviewTool
    {
        /// <summary>
        /// Built on the first read of CommandDescriptor and reused after that.
        /// </summary>
        IPreviewToolCommandDescriptor commandDescriptor;
        private static readonly double FreeDrawThreshold;
        /// <summary>
        /// The same colour instance is passed to both the context and the toolbar view model, so
        /// both show one colour.
        /// </summary>
        private readonly ToolColor line1ToolColor = new Line1ToolColor();

        /// <summary>
        /// Default static constructors.
        /// </summary>
        static RectanglePreviewTool()
        {
            // Taken from the WPF system drag distance, so a small movement right after a click
            // does not begin a rectangle.
            FreeDrawThreshold = SystemParameters.MinimumHorizontalDragDistance;
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the RectanglePreviewTool class.
        /// </summary>
        [ImportingConstructor]
        internal RectanglePreviewTool(LandeZa.OpticsPro.Interfaces.ICustomizeContextService customizeContextService, Feature.IPerspectiveFeature feature, PelveNex.UI.Interfaces.ICropOverlayHelper cropOverlayHelper, LandeZa.OpticsPro.Interfaces.Helpers.ICursorsHelper cursorsHelper, LandeZa.OpticsPro.Interfaces.ICursors cursors, LandeZa.OpticsPro.Interfaces.ICommandRefreshService commandRefreshService) :
            base(customizeContextService, feature, cropOverlayHelper, cursorsHelper, cursors, commandRefreshService)
        {
        }

        #endregion

        #region public properties

        public override IPreviewToolCommandDescriptor CommandDescriptor
        {
            get
            {
                // Lazy creation means the icon is loaded from the assembly resources only once.
                // The descriptor is wrapped with Feature, and the same resource string serves as
                // both tooltip and text.
                if (commandDescriptor == null)
                {
                    var imageSourceAndTooltipAndText = new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Perspective;Component/Resources/rectangle_tool.png"));
                    commandDescriptor = new Common.PreviewTool.RestrictedPreviewToolCommandDescriptor(Feature, new PelveNex.UI.UI.Viewing.Tools.PreviewToolCommandDescriptor(imageSourceAndTooltipAndText, Resources.MenuRectangle,
                                                Resources.MenuRectangle));
                }
                return commandDescriptor;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Method launched when a mouse button is pressed.
        /// </summary>
        /// <param name="mousePoint">Mouse position.</param>
        /// <param name="displayArea">Screen display area</param>
        /// <param name="toolContext">Tool context</param>
        /// <param name="gpuControl">Screen control</param>
        /// <returns>Always true</returns>
        public override bool MouseDown(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            var context = toolContext as MultiPointsPerspectiveContext;
            // Only a left-button press that meets all of these conditions changes anything: an
            // initialized context, a display area, and a point that IsValidPoint accepts. Any
            // other press is ignored, though true is still returned.
            if (context != null && displayArea != null && context.IsInitialized && context.MouseButton == System.Windows.Forms.MouseButtons.Left && IsValidPoint(toolContext, mousePoint))
            {
                // The && short-circuits, so lines are tried only when no point was hit. Where a
                // point and a line overlap, the point wins.
                if (!TryApplyMouseDownOverPoints(mousePoint, context, displayArea) && !TryApplyMouseDownOverLines(mousePoint, context, displayArea))
                {
                    // A press inside the drawn image only arms a rectangle, and nothing moves
                    // until MouseMove passes FreeDrawThreshold. A press outside it clears the
                    // selection and ends any drag.
                    if (displayArea.GetDrawRectangle().Contains(mousePoint))
                    {
                        context.MouseDownPoint = mousePoint;
                        context.DraggingMode = DragMode.BeginFreeDraw;
                    }
                    else
                    {
                        context.SelectedHandle = null;
                        context.DraggingMode = DragMode.None;
                    }
                }
                gpuControl.Invalidate();
            }
            return true;
        }

        /// <summary>
        /// Method launched when the mouse moves.
        /// </summary>
        /// <param name="mousePoint">Mouse position.</param>
        /// <param name="displayArea">Screen display area</param>
        /// <param name="toolContext">Tool context</param>
        /// <param name="gpuControl">Screen control</param>
        /// <returns>Always true</returns>
        public override bool MouseMove(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            var context = toolContext as MultiPointsPerspectiveContext;
            if (displayArea == null || context == null || !context.IsInitialized)
            {
                return true;
            }

            if (context.MouseButton != System.Windows.Forms.MouseButtons.Left || context.DraggingMode == DragMode.None)
            {
                return true;
            }

            if ((context.DraggingMode == DragMode.BeginFreeDraw) ||
                (context.DraggingMode == DragMode.FreeDraw))
            {
                if (context.DraggingMode == DragMode.BeginFreeDraw)
                {
                    // Example: with a threshold of 4 and a press at (100,100), a move to (102,103)
                    // has length about 3.6 and does nothing. A move to (103,104) has length 5, so
                    // point 0 is set at the press and the mode becomes FreeDraw.
                    if ((mousePoint - context.MouseDownPoint).Length > FreeDrawThreshold)
                    {
                        StartRectangle(context, displayArea, context.ProjectionContext, context.MouseDownPoint);
                        context.DraggingMode = DragMode.FreeDraw;
                    }
                }
                // This is not an else, so on the move that crosses the threshold it runs at once.
                // Points 1 to 3 are placed in the same call that set point 0.
                if(context.DraggingMode == DragMode.FreeDraw)
                {
                    FinishRectangle(context, displayArea, context.ProjectionContext, context.MouseDownPoint, mousePoint);
                }
            }
            else
            { 
                // Any other drag mode, set when MouseDown grabbed a point or line, moves the
                // selected handle to the pointer.
                context.MoveSelectedHandle(displayArea, mousePoint);
            }
            gpuControl.Invalidate();
            return true;
        }
        #endregion

        #region Overriden methods

        protected override MultiPointsPerspectiveContext CreateContext(LandeZa.OpticsPro.Interfaces.ICustomizeContextService customizeContextService, DisplayArea displayArea)
        {
            // The context receives the same colour instance as the toolbar view model below.
            return new RectanglePerspectiveContext(customizeContextService, displayArea, line1ToolColor);
        }

        protected override PerspectiveToolControlBarViewModel CreateToolControlBarViewModel()
        {
            return new PerspectiveToolControlBarViewModel(line1ToolColor);
        }

        #endregion

        #region Private methods
        private void StartRectangle(MultiPointsPerspectiveContext context, DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext projectionContext, Point position)
        {
            // Point 0 is anchored once, at the press position, and is not touched again while the
            // drag goes on.
            context.ToolPointHandles[0].TrySetFromScreenCoordinates(displayArea, projectionContext, position, true);
        }

        private void FinishRectangle(MultiPointsPerspectiveContext context, DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext projectionContext, Point startPoint, Point endPoint)
        {
            // The four points go round the rectangle. With start (100,50) and end (300,200), point
            // 1 is (100,200), point 2 is (300,200) and point 3 is (300,50). The results of
            // TrySetFromScreenCoordinates are not checked.
            context.ToolPointHandles[1].TrySetFromScreenCoordinates(displayArea, projectionContext, new Point(startPoint.X, endPoint.Y), true);
            context.ToolPointHandles[2].TrySetFromScreenCoordinates(displayArea, projectionContext, endPoint, true);
            context.ToolPointHandles[3].TrySetFromScreenCoordinates(displayArea, projectionContext, new Point(endPoint.X, startPoint.Y), true);
        }
        #endregion
    }
}
