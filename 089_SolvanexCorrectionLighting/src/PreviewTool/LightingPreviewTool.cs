/*
 * Provides the interactive region tool of the lighting preview. It creates one LightingContext per
 * display area and turns mouse and keyboard events into region creation, resizing, moving and
 * deletion on that context. It picks the cursor from what lies under the pointer and draws the
 * context's regions after each render. A press records a start point and a drag mode. Moves past
 * the system drag distance either start free drawing or edit the region, and the release ends the
 * edit. Holding Ctrl shows rectangles temporarily. Dragged points are kept inside the unit square
 * of relative image coordinates.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.DopCommon.Extensions;
using PelveNex.Extensibility.Attributes;
using PelveNex.GPU;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;
using Cursor = System.Windows.Forms.Cursor;
using Solvanex.Correction.Lighting.Properties;
using PelveNex.UI.UI.GPU;
using Cursors = System.Windows.Forms.Cursors;
using PelveNex.Extensions;
using NotNullAttribute = PostSharp.Patterns.Contracts.NotNullAttribute;

namespace Solvanex.Correction.Lighting.PreviewTool
{
    [ExportModuleType("LightingPreviewTool", typeof(IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LightingPreviewTool : PelveNex.UI.UI.Viewing.Tools.PreviewTool
    {
        private readonly Lazy<Cursor> lazyEyeCursor;
        private readonly ICustomizeContextService customizeContextService;
        private readonly Lazy<IPreviewToolCommandDescriptor> lazyCommandDescriptor;
        /// <summary>
        /// This is the unit square. MouseMove clamps drag points to it, and CanAddRegion requires
        /// the projected normalized point to lie inside it.
        /// </summary>
        private readonly Rect validArea;
        private readonly ILightingPreferencesController lightingPreferencesController;
        /// <summary>
        /// Last cursor chosen by GetCursor. While DraggingMode is not None it is returned
        /// unchanged, so a drag keeps the cursor it started with.
        /// </summary>
        private Cursor currentCursor;

        /// <summary>
        /// A single-entry mode descriptor; IsModeCompatible accepts only modes with exactly one
        /// element.
        /// </summary>
        private static readonly PreviewMode LightingPreviewMode = new PreviewMode(new ModeDescriptor
        {
            { 2, false }
        });
        /// <summary>
        /// Minimum pointer travel before a press counts as a drag. It is used to start free drawing
        /// in MouseMove and to validate a Normal drag in MouseUp.
        /// </summary>
        private static readonly double FreeDrawThreshold = SystemParameters.MinimumHorizontalDragDistance;

        #region Constructors

        /// <summary>
        /// Composition entry point; builds a fresh preferences controller for the shared tool.
        /// </summary>
        [ImportingConstructor]
        public LightingPreviewTool(ICustomizeContextService customizeContextService, ICursorsHelper cursorsHelper)
            : this(customizeContextService, cursorsHelper, new LightingPreferencesController())
        {
        }

        /// <summary>
        /// Written for the constructor above: the eye cursor and the command descriptor are made
        /// on first use; regions may be drawn over the whole image (normalized coordinates).
        /// </summary>
        internal LightingPreviewTool(ICustomizeContextService customizeContextService, ICursorsHelper cursorsHelper, ILightingPreferencesController lightingPreferencesController)
            : base(LightingPreviewMode)
        {
            this.customizeContextService = customizeContextService;
            this.lightingPreferencesController = lightingPreferencesController;
            lazyEyeCursor = new Lazy<Cursor>(() => cursorsHelper.CreateScaledCursor(Resources.eye_cursor, null));
            lazyCommandDescriptor = new Lazy<IPreviewToolCommandDescriptor>(CreateCommandDescriptor);
            validArea = new Rect(0, 0, 1, 1);
            currentCursor = Cursors.Default;
        }

        #endregion

        #region Properties

        public override bool IsLivePreviewTool => true;

        public override IPreviewToolCommandDescriptor CommandDescriptor => lazyCommandDescriptor.Value;

        public override bool AffectsToolControlBar => true;

        #endregion

        #region Public Methods

        public override bool CloseTool(PreviewToolContext context, GpuControl control)
        {
            var lightingContext = context as LightingContext;
            // Any drag in progress is cleared before the base close, and the tool always reports
            // the close as handled.
            if (lightingContext != null && lightingContext.DraggingMode != DragMode.None)
            {
                lightingContext.DraggingMode = DragMode.None;
            }

            base.CloseTool(context, control);
            return true;
        }

        public override PreviewToolContext CreateContext(DisplayArea displayArea)
        {
            // Each display area gets its own context. It receives the invalidate callback and the
            // same preferences controller that the control bar uses.
            return new LightingContext(this, customizeContextService, displayArea, InvalidateGpuControl, lightingPreferencesController);
        }

        public override FrameworkElement GetToolControlBar()
        {
            // The bar shares the tool's preferences controller, so its settings and the Ctrl
            // handling act on the same ShowRectangles state.
            return new LightingControlBar(lightingPreferencesController);
        }

        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription,
            bool isSplitView)
        {
            // In split view the tool is active only on elements that are not corrected; otherwise
            // it follows IsActive alone.
            return IsActive && (!isSplitView || !modeDescription.IsCorrected);
        }

        public override bool IsModeCompatible(PreviewMode mode)
        {           
            // Accepted only when the mode has exactly one element and that element is active for
            // this tool.
            return mode.ModeDescription.Count == 1 &&
                   mode.ModeDescription.Any(IsAreaActiveForModeElement);
        }

        public override bool PreviewKeyDown(PreviewToolContext toolContext, Key key, GpuControl control)
        {
            // Base handling takes precedence. A key is handled here only if the base declined it
            // and the control has focus.
            if (base.PreviewKeyDown(toolContext, key, control))
            {
                return true;
            }

            var lightingContext = toolContext as LightingContext;
            if (lightingContext == null || !control.Focused)
            {
                return false;
            }

            switch (key)
            {
                case Key.Delete:
                    lightingContext.DeleteRegion();
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    // Ctrl sets the temporary flag. The cursor is refreshed only when the
                    // permanent ShowRectangles setting is off, because only then does the flag
                    // change what is shown.
                    lightingPreferencesController.TemporarilyShowRectangles = true;
                    if (!lightingPreferencesController.ShowRectangles)
                    {
                        RefreshCursor(lightingContext, control);
                    }

                    break;
                default:
                    // Any other key is reported as unhandled.
                    return false;
            }
            return true;
        }

        public override bool KeyUp(PreviewToolContext context, Key key, GpuControl control)
        {
            // Mirrors the Ctrl press: it clears the temporary flag and refreshes the cursor under
            // the same condition. Other keys go to the base class.
            if (key == Key.LeftCtrl || key == Key.RightCtrl)
            {
                lightingPreferencesController.TemporarilyShowRectangles = false;

                if (!lightingPreferencesController.ShowRectangles)
                {
                    RefreshCursor(context, control);
                }
                return true; // Key pressed handled
            }
            else
            {
                return base.KeyUp(context, key, control);
            }
        }

        #endregion

        public override Cursor GetCursor(GpuControl control, DisplayArea displayArea, Point mousePoint, PreviewToolContext toolContext)
        {
            var lightingContext = toolContext as LightingContext;
            if (lightingContext != null && displayArea != null)
            {
                // During a drag the cursor from before the press is kept, so it does not change as
                // the pointer crosses other regions.
                if (lightingContext.DraggingMode != DragMode.None)
                {
                    return currentCursor;
                }

                // Hover state is refreshed first, and the first region that reports IsMouseOver
                // decides the cursor.
                lightingContext.UpdateMouseOver(mousePoint);
                var region = lightingContext.Regions.FirstOrDefault(x => x.IsMouseOver);
                // With no hovered region, the position is Undefined.
                var mouseOverPosition = region?.GetMouseOverPosition() ?? Position.Undefined;
                switch (mouseOverPosition)
                {
                    case Position.TopLeft:
                    case Position.BottomRight:
                        currentCursor = Cursors.SizeNWSE;
                        break;
                    case Position.TopRight:
                    case Position.BottomLeft:
                        currentCursor = Cursors.SizeNESW;
                        break;
                    case Position.Inside:
                        currentCursor = Cursors.SizeAll;
                        break;
                    case Position.Button:
                        currentCursor = Cursors.Arrow;
                        break;
                    case Position.Undefined:
                        // Over empty space the eye cursor appears only where a region may be
                        // added. Otherwise the previous cursor stays.
                        if (CanAddRegion(lightingContext, mousePoint, displayArea))
                        {
                            currentCursor = lazyEyeCursor.Value;
                        }
                        break;
                    case Position.Top:
                    case Position.Bottom:
                        currentCursor = Cursors.SizeNS;
                        break;
                    case Position.Left:
                    case Position.Right:
                        currentCursor = Cursors.SizeWE;
                        break;
                }

               // The control is invalidated after every hover update, not only when the cursor
               // changes.
               control.Invalidate();
            }

            return currentCursor;
        }
        
        public override bool MouseDown(
            Point screenMousePoint,
            [NotNull] DisplayArea displayArea,
            PreviewToolContext toolContext,
            GpuControl control)
        {
            var lightingContext = toolContext as LightingContext;
            if (lightingContext != null)
            {
                // Stored for every button, because MouseMove and MouseUp measure drag distance
                // from it.
                lightingContext.MouseDownPoint = screenMousePoint;
                // Only a left press with a display area starts an edit. Any other press drops the
                // editing control and the drag mode.
                if (displayArea != null && lightingContext.MouseButton == System.Windows.Forms.MouseButtons.Left)
                {
                    lightingContext.UpdateMouseOver(screenMousePoint);
                    // Every left press switches the context to manual mode before the hit test.
                    lightingContext.SwitchToManualMode();
                    // When regions overlap, the smallest one under the pointer is the one edited.
                    var smallestMouseOverRegion = lightingContext.GetSmallestMouseOverRegion();
                    if (smallestMouseOverRegion == null)
                    {
                        // With no region hit, BeginFreeDraw is set only where a region may be
                        // added. MouseMove then creates the region once the threshold is passed.
                        lightingContext.DraggingMode = CanAddRegion(lightingContext, screenMousePoint, displayArea) ? DragMode.BeginFreeDraw : DragMode.None;
                    }
                    else if (TryGetMouseOverHandle(smallestMouseOverRegion, out IToolHandle mouseOverHandle))
                    {
                        mouseOverHandle.IsSelected = true;
                        // Grabbing a handle starts free drawing on the existing region rather than
                        // a move.
                        lightingContext.DraggingMode = DragMode.BeginFreeDraw;
                        lightingContext.StartRegionEdition(smallestMouseOverRegion);

                        // Handle the particular case for Points
                        if (mouseOverHandle is ToolPointHandle)
                        {
                            // For a corner point the anchor is the diagonally opposite corner.
                            // With four points, grabbing index 1 gives (1 + 2) % 4 = 3.
                            // MouseDownPoint moves to that corner's screen position, and stays at
                            // the press point if that position cannot be computed.
                            var points = smallestMouseOverRegion.Quadrangle.Points.ToArray();
                            var oppositeIndex = (Array.IndexOf(points, mouseOverHandle) + 2) % points.Length;

                            if (points[oppositeIndex]
                                    .TryGetScreenCoordinates(displayArea, lightingContext.ProjectionContext,
                                        out var oppositeScreenPosition))
                            {
                                lightingContext.MouseDownPoint = oppositeScreenPosition;
                            }
                        }
                    }
                    else
                    {
                        // A hit inside a region but off every handle starts a Normal drag, which
                        // moves the region.
                        lightingContext.DraggingMode = DragMode.Normal;
                        lightingContext.StartRegionEdition(smallestMouseOverRegion);
                    }
                    // The control being edited, if there is one, records the press point.
                    lightingContext.EditingControl?.UpdateMouseDownStatus(screenMousePoint);
                }
                else
                {
                    lightingContext.EditingControl = null;
                    lightingContext.DraggingMode = DragMode.None;
                }
                control.Invalidate();
            }

            return true;
        }


        public override bool MouseUp(Point mousePoint, DisplayArea displayArea,
            PreviewToolContext toolContext,
            GpuControl control)
        {
            var lightingContext = toolContext as LightingContext;
            if (lightingContext != null)
            {
                // Captured before EndRegionEdition runs, so the release reaches the control that
                // was being edited when the button came up.
                var editingControl = lightingContext.EditingControl;
                switch (lightingContext.DraggingMode)
                {
                    case DragMode.Normal:
                        // A Normal drag is committed only if the pointer travelled more than
                        // FreeDrawThreshold from the press. For example, with a threshold of 4, a
                        // 3-unit nudge ends the edit as invalid.
                        var valid = (mousePoint - lightingContext.MouseDownPoint).Length > FreeDrawThreshold;
                        lightingContext.EndRegionEdition(valid);
                        break;
                    case DragMode.BeginFreeDraw:
                    case DragMode.FreeDraw:
                        // Free-draw edits are always committed, even a BeginFreeDraw that never
                        // passed the threshold.
                        lightingContext.EndRegionEdition(true);
                        break;
                }
                // The drag mode is cleared for every mode, including None.
                lightingContext.DraggingMode = DragMode.None;
                editingControl?.UpdateMouseUpStatus(mousePoint);
            }

            return true;
        }

        public override bool MouseMove(Point screenMousePoint, DisplayArea displayArea,
            PreviewToolContext toolContext,
            GpuControl control)
        {
            var lightingContext = toolContext as LightingContext;
            // A move without the left button or without an active drag changes nothing but is
            // still reported as handled.
            if (displayArea == null || lightingContext == null ||
                lightingContext.MouseButton != System.Windows.Forms.MouseButtons.Left ||
                lightingContext.DraggingMode == DragMode.None)
            {
                return true; //nothing to draw
            }

            // The pointer is converted to relative image coordinates, clamped to validArea and
            // converted back to screen coordinates. A relative point of (1.2, 0.5) therefore
            // becomes (1, 0.5), and no region edge can leave the image.
            var zoomPoint = default(Point);
            displayArea.ZoomManager.ScreenToImageRelative(screenMousePoint, ref zoomPoint);
            zoomPoint = zoomPoint.Clamp(validArea);
            displayArea.ZoomManager.ImageRelativeToScreen(zoomPoint, ref screenMousePoint);

            switch (lightingContext.DraggingMode)
            {
                case DragMode.BeginFreeDraw:
                    // The first move beyond the threshold turns BeginFreeDraw into FreeDraw. If no
                    // control is being edited, a new region starts at the current point.
                    if ((screenMousePoint - lightingContext.MouseDownPoint).Length > FreeDrawThreshold)
                    {
                        if (lightingContext.EditingControl == null)
                        {
                            lightingContext.StartNewRegion(screenMousePoint);
                            lightingContext.DraggingMode = DragMode.FreeDraw;
                        }
                        else
                        {
                            lightingContext.DraggingMode = DragMode.FreeDraw;
                        }
                    }
                    break;
                case DragMode.FreeDraw:
                    lightingContext.EditRegion(screenMousePoint);
                    break;
                default:
                    // The default case covers Normal: the selected region follows the clamped
                    // pointer.
                    lightingContext.MoveSelectedRegion(screenMousePoint);
                    break;
            }

            control.Invalidate();
            return true;
        }

        public override bool PostRenderAreaInContext(
            Color backgroundColor,
            [NotNull] DisplayArea displayArea,
            PreviewToolContext toolContext,
            Connection gpuConnection, GpuControl control)
        {
            base.PostRenderAreaInContext(backgroundColor, displayArea, toolContext, gpuConnection, control);
            // Regions are drawn, and true is returned, only when BlinkAsShot is false.
            if (!displayArea.BlinkAsShot)
            {
                (toolContext as LightingContext)?.Draw(gpuConnection);
                return true;
            }
            return false;
        }

        public override bool RevertChanges(PreviewToolContext toolContext, GpuControl control)
        {
            var lightingContext = toolContext as LightingContext;
            if (lightingContext != null && control != null)
            {
                // Resets the context and redraws. The method returns true even when either
                // argument is null.
                lightingContext.Reset();
                control.Invalidate();
            }

            return true;
        }

        #region Private methods

        private bool CanAddRegion(LightingContext context, Point screenMousePoint, DisplayArea displayArea)
        {
            // The context's own permission is checked before any coordinate work.
            if (context == null || !context.CanAddRegion)
            {
                return false;
            }

            // The pointer is made relative to the pressed area's display rectangle before it is
            // converted to image pixels.
            var zoomElementTopLeftOnDisplay = screenMousePoint -
                                              new Vector(context.AreaDown.DisplayRect.X,
                                                  context.AreaDown.DisplayRect.Y);
            var imagePoint = default(Point);

            displayArea.ZoomManager.ScreenToImage(zoomElementTopLeftOnDisplay, ref imagePoint);
            var imageRect = new Rect(displayArea.ZoomManager.ImageSize);
            // Points outside the image pixel bounds are refused.
            if (!imageRect.Contains(imagePoint))
            {
                return false;
            }

            var projectionContext = context.ProjectionContext;
            // The point is projected from the output image to the input image and then normalized.
            // It must land in the unit square, so a spot whose corrected position falls outside
            // the source image cannot get a region; a failed projection also refuses.
            if (projectionContext.TryProject(projectionContext.OutputImageId, imagePoint, projectionContext.InputImageId, out var correctedPoint))
            {
                projectionContext.TryConvertToNormalizedCoordinates(projectionContext.InputImageId, correctedPoint, out Point normalizedConversionPoint);
                return this.validArea.Contains(normalizedConversionPoint);
            } 
            return false;
        }

        private IPreviewToolCommandDescriptor CreateCommandDescriptor()
        {
            var contentControl = new System.Windows.Controls.ContentControl()
            {
                Template = new System.Windows.ResourceDictionary() { Source = new System.Uri("pack://application:,,,/Dop.Correction.Lighting;component/View/LightingPictograms.xaml") }["LightingPreviewToolIcon"] as System.Windows.Controls.ControlTemplate
            };
            // The icon template is rendered to a 24 by 24 bitmap and frozen, which makes it
            // read-only and usable from any thread.
            var bitmapSource = contentControl.ToBitmapSource(new System.Windows.Size(24, 24));
            bitmapSource.Freeze();

            // The same resource string is passed for both text arguments. The descriptor is hidden
            // from the toolbar and given order -1.
            return new PreviewToolCommandDescriptor(
                bitmapSource,
                Resources.MultiSpot,
                Resources.MultiSpot,
                isVisibleInToolbar: false,
                order: -1);
        }

        private bool TryGetMouseOverHandle(EditableQuadrangleControl control, out IToolHandle handle)
        {
            handle = control.GetMouseOverHandle();
            return handle != null;
        }

        private void RefreshCursor(PreviewToolContext toolContext, GpuControl control)
        {
            // The cursor is re-evaluated at the current screen position, converted to client
            // coordinates, using the context's AreaDown. Only the Ctrl key handlers call this.
            var clientPoint = control.PointToClient(Cursor.Position);
            control.Cursor = GetCursor(control, toolContext.AreaDown, new Point(clientPoint.X, clientPoint.Y), toolContext);
        }
        #endregion
    }
}
