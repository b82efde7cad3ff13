/*
 * Drives an interactive perspective correction in which the user drags point and line handles
 * drawn over the image preview. The sealed CreateContext builds a concrete context through the
 * abstract overload and attaches a point validator. On a left-button press a handle is selected,
 * with points tried before lines, and it is moved while the drag lasts. On release dragging is
 * cleared and the point validator is restored. PostRenderAreaInContext initializes the context on
 * demand and draws its handles, and most handlers do nothing until the context reports
 * IsInitialized. Each validator swap updates the shared tool control bar view model and sends
 * validity changes to a command refresh.
 */
using Solvanex.Correction.Common.PreviewTool;
using Solvanex.Correction.Perspective.Context;
using Solvanex.Correction.Perspective.ViewModel;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensions;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;
using PostSharp.Patterns.Contracts;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    /// <summary>
    /// Common base class for multi points preview tools.
    /// </summary>
    public abstract class MultiPointsPreviewTool : PreviewTool
    {
        /// <summary>
        /// Descriptor with a single element built from the pair (2, false); IsModeCompatible
        /// accepts only modes whose description has exactly one element.
        /// </summary>
        private static readonly ModeDescriptor MultiPointsModeDescriptor = new ModeDescriptor { { 2, false }                               // NotCorrectedGeometryInfo
                                                                                                                                       };

        private readonly ICustomizeContextService customizeContextService;
        private readonly ICropOverlayHelper cropOverlayHelper;
        private readonly ICursorsHelper cursorsHelper;
        private readonly ICursors cursors;
        private readonly ICommandRefreshService commandRefreshService;
        /// <summary>
        /// Built once in the constructor; every bar returned by GetToolControlBar binds to this
        /// same instance, and every validator swap updates it.
        /// </summary>
        private readonly PerspectiveToolControlBarViewModel toolControlBarViewModel;

        /// <summary>
        /// The valid area in image relative cordinates. (x = 0, y = 0) is the top left point of the image.
        /// </summary>
        private Rect validArea = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPointsPreviewTool"/> class.
        /// </summary>
        /// <param name="customizeContextService">Access to the customize services.</param>
        /// <param name="feature">Feature for points preview tools provided by an imported service.</param>
        /// <param name="cropOverlayHelper">Access to the crop overlay helper.</param>
        /// <param name="cursorsHelper">Access to the cursors helper.</param>
        /// <param name="cursors">Custom cursors from the host application.</param>
        /// <param name="commandRefreshService">Access to the command refresh service.</param>
        protected MultiPointsPreviewTool(
            [NotNull] ICustomizeContextService customizeContextService, 
            [NotNull] IRestrictedFeature feature, 
            [NotNull] ICropOverlayHelper cropOverlayHelper,
            [NotNull] ICursorsHelper cursorsHelper,
            [NotNull] ICursors cursors,
            [NotNull] ICommandRefreshService commandRefreshService)
            : base(new PreviewMode(MultiPointsModeDescriptor))
        {
            this.customizeContextService = customizeContextService;
            // Feature has a private setter, so it is fixed here for the lifetime of the tool and
            // later wrapped into each subclass's restricted command descriptor.
            Feature = feature;
            this.cropOverlayHelper = cropOverlayHelper;
            this.cursorsHelper = cursorsHelper;
            this.cursors = cursors;
            this.commandRefreshService = commandRefreshService;
            // This virtual call runs before the subclass constructor body, but subclass field
            // initializers have already run, so colors created in them are available to the
            // override.
            this.toolControlBarViewModel = CreateToolControlBarViewModel();
        }

        /// <summary>
        /// Gets a value indicating whether the preview tool is a live preview tool, i.e. previews its changes by itself.
        /// If true the preview tool is never asked to actively preview changes.
        /// </summary>
        public override bool IsLivePreviewTool
        {
            get
            {
                // With false, the host asks this tool to preview, and it does so through
                // PreviewChanges on the context.
                return false;
            }
        }

        /// <summary>
        /// Gets whether changes by this tool affect the tool control bar.
        /// </summary>
        public override bool AffectsToolControlBar
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the feature for points preview tools provided by an imported service.
        /// </summary>
        protected IRestrictedFeature Feature
        {
            get; private set;
        }

        /// <summary>
        /// Sealed so that every context, whichever subclass builds it, starts with a point
        /// configuration validator wired to this tool's control bar and command refresh.
        /// </summary>
        public sealed override PreviewToolContext CreateContext(DisplayArea displayArea)
        {
            MultiPointsPerspectiveContext context = CreateContext(customizeContextService, displayArea);

            ApplyPointsConfigurationValidator(context, new PerspectivePointConfigurationValidator(context));

            return context;
        }

        public override FrameworkElement GetToolControlBar()
        {
            return new PerspectiveToolControlBar { DataContext = toolControlBarViewModel };
        }

        public override Cursor GetCursor(GpuControl gpuControl, DisplayArea displayArea, Point mousePoint, PreviewToolContext toolContext)
        {
            Cursor cursor = Cursors.Default;

            // Outside the image area the default cursor is kept and no hover state is updated.
            if (IsValidPoint(toolContext, mousePoint))
            {
                MultiPointsPerspectiveContext context = toolContext as MultiPointsPerspectiveContext;
                if ((context != null) && (context.IsInitialized))
                {
                    // Updates the hover flags of all handles and returns the one under the mouse,
                    // or null when none is.
                    IToolHandle pointOverHandle = context.UpdateMouseOverStatuses(displayArea, mousePoint);
                    if (pointOverHandle != null)
                    {
                        // Point handles get the host's hand cursor, and any other handle type,
                        // such as a line, gets the four-way move cursor.
                        cursor = pointOverHandle is ToolPointHandle ? cursors.HandCursor : Cursors.SizeAll;
                    }

                    // Repaints so that the mouse-over statuses just changed are drawn.
                    gpuControl.Invalidate();
                }
            }

            return cursor;
        }

        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription, bool isSplitView)
        {
            // Example: in split view an element with IsCorrected true gives false, so the tool
            // acts only on the uncorrected side; outside split view only IsActive matters.
            return IsActive && ((!isSplitView) || (!modeDescription.IsCorrected));
        }

        public override bool IsModeCompatible(PreviewMode mode)
        {
            // Both checks must pass: a description with two elements is rejected even if one of
            // them is active.
            return (mode.ModeDescription.Count == 1) && mode.ModeDescription.Any(IsAreaActiveForModeElement);
        }

        public override bool MouseDown(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            MultiPointsPerspectiveContext context = toolContext as MultiPointsPerspectiveContext;
            if ((context != null) && (displayArea != null) && (context.IsInitialized))
            {
                // Right and middle presses are ignored, as are presses outside the image; all such
                // presses still return true.
                if (context.MouseButton == MouseButtons.Left)
                {
                    if (IsValidPoint(toolContext, mousePoint))
                    {
                        // Points are tested first, so when a point handle and a line overlap under
                        // the mouse the point is selected.
                        if (!TryApplyMouseDownOverPoints(mousePoint, context, displayArea))
                        {
                            if (!TryApplyMouseDownOverLines(mousePoint, context, displayArea))
                            {
                                // A click on empty image clears the selection and cancels any
                                // drag, so the next MouseMove moves nothing.
                                context.SelectedHandle = null;
                                context.DraggingMode = DragMode.None;
                            }
                        }

                        gpuControl.Invalidate();
                    }
                }
            }

            // Returns true on every path, including when no handle was hit.
            return true;
        }

        public override bool MouseMove(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            MultiPointsPerspectiveContext context = toolContext as MultiPointsPerspectiveContext;
            if ((displayArea == null) || (context == null) || (!context.IsInitialized))
            {
                return true;
            }

            // Moves only while a press on a handle started a drag; moving with the button up, or
            // after a click on empty space, does nothing.
            if ((context.MouseButton == MouseButtons.Left) && (context.DraggingMode != DragMode.None))
            {
                context.MoveSelectedHandle(displayArea, mousePoint);
                gpuControl.Invalidate();
            }

            return true;
        }

        public override bool MouseUp(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            MultiPointsPerspectiveContext context = toolContext as MultiPointsPerspectiveContext;

            if (context != null)
            {
                // Example: a drag from (100, 100) to (100, 100) has length 0 and is not previewed,
                // but one ending at (103, 100) while Ctrl is held triggers a preview of this area.
                if ((context.DraggingMode == DragMode.Normal) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && ((context.MouseDownPoint - mousePoint).Length > 0))
                {
                    context.Preview(displayArea);
                }

                // Ends any drag even if MouseDown selected nothing, so a later move cannot drag a
                // stale handle.
                context.DraggingMode = DragMode.None;

                // A line drag installs a line validator on press; this puts the point validator
                // back on release.
                ApplyPointsConfigurationValidator(context, new PerspectivePointConfigurationValidator(context));
            }

            return true;
        }

        public override bool PostRenderAreaInContext(Color backgroundColor, DisplayArea displayArea, PreviewToolContext toolContext, PelveNex.GPU.Connection gpuConnection, GpuControl gpuControl)
        {
            // The base drawing runs first, so the crop overlay and handles drawn below appear on
            // top of it.
            base.PostRenderAreaInContext(backgroundColor, displayArea, toolContext, gpuConnection, gpuControl);

            MultiPointsPerspectiveContext context = toolContext as MultiPointsPerspectiveContext;
            if (context != null && displayArea != null)
            {
                cropOverlayHelper.TryDrawOverlay(displayArea, gpuConnection);
                // The context initializes itself from the display area on the first render; until
                // then mouse handlers and preview skip it.
                context.InitializeIfNeedeed(displayArea);

                if (context.IsInitialized)
                {
                    context.DrawControls(gpuConnection, displayArea);
                }
            }

            return true;
        }

        public override bool PreviewChanges(PreviewToolContext toolContext, GpuControl gpuControl)
        {
            MultiPointsPerspectiveContext context = toolContext as MultiPointsPerspectiveContext;
            if ((context != null) && (context.IsInitialized))
            {
                // Always previews the area stored in the context, not a caller-supplied one.
                context.Preview(context.AreaDown);
            }

            return true;
        }

        public override bool CanPreviewChanges(PreviewToolContext context)
        {
            MultiPointsPerspectiveContext multiPointsPerspectiveContext = context as MultiPointsPerspectiveContext;
            return multiPointsPerspectiveContext != null && multiPointsPerspectiveContext.ArePointsValid;
        }

        public override bool RevertChanges(PreviewToolContext toolContext, GpuControl gpuControl)
        {
            MultiPointsPerspectiveContext context = toolContext as MultiPointsPerspectiveContext;
            if ((context != null) && (context.IsInitialized))
            {
                // Reset restores the context's handles, and the repaint shows the restored
                // positions.
                context.Reset();

                gpuControl.Invalidate();
            }

            return true;
        }

        public override bool ApplyTool(PreviewToolContext context, GpuControl gpuControl)
        {
            // Applying runs the same preview path, so apply and preview behave the same for this
            // tool.
            return PreviewChanges(context, gpuControl);
        }

        public override bool CanApplyTool(PreviewToolContext context)
        {
            MultiPointsPerspectiveContext multiPointsPerspectiveContext = context as MultiPointsPerspectiveContext;
            // Same rule as CanPreviewChanges: no context of this type, or invalid points, blocks
            // applying.
            return multiPointsPerspectiveContext != null && multiPointsPerspectiveContext.ArePointsValid;
        }

        /// <summary>
        /// Creates a concrete multi points perspective preview tool context.
        /// </summary>
        /// <param name="customizeContextService">Access to customize services.</param>
        /// <param name="displayArea">The tool's display area.</param>
        /// <returns>A context for the tool.</returns>
        protected abstract MultiPointsPerspectiveContext CreateContext(ICustomizeContextService customizeContextService, DisplayArea displayArea);

        /// <summary>
        /// Creates a concrete tool control bar view model.
        /// </summary>
        /// <returns>A new instance of PerspectiveToolControlBarViewModel</returns>
        protected abstract PerspectiveToolControlBarViewModel CreateToolControlBarViewModel();

        /// <summary>
        /// Determine if a given point on the screen is in the valid image area.
        /// </summary>
        /// <param name="context">The preview tool context.</param>
        /// <param name="absolutePoint">Point in screen coordinates.</param>
        /// <returns>true if the point is valid, false otherwise.</returns>
        protected bool IsValidPoint(PreviewToolContext context, Point absolutePoint)
        {
            // Example: a mouse at (150, 80) over an area whose DisplayRect starts at (100, 50)
            // becomes (50, 30) relative to that area.
            Point relativePoint = absolutePoint - new Vector(context.AreaDown.DisplayRect.X, context.AreaDown.DisplayRect.Y);
            Point imagePoint = default(Point);
            // The zoom manager turns area pixels into image-relative coordinates, where 0..1 spans
            // the image on each axis.
            context.AreaDown.ZoomManager.ScreenToImageRelative(relativePoint, ref imagePoint);
            // Rect.Contains includes the edges, so (1.0, 0.5) is valid while (1.01, 0.5) is not.
            return validArea.Contains(imagePoint);
        }

        protected bool TryApplyMouseDownOverLines(Point mousePoint, MultiPointsPerspectiveContext context, DisplayArea displayArea)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (displayArea == null)
            {
                throw new ArgumentNullException("displayArea");
            }

            // Point selection is cleared before lines are tested, since this runs only after no
            // point handle was hit.
            context.ToolPointHandles.ForEach(x => x.IsSelected = false);
            context.ToolLineHandles.ForEach(x => x.UpdateMouseOverStatus(displayArea, context.ProjectionContext, mousePoint));

            // When several lines report mouse-over, the first in list order wins.
            ToolLineHandle nearestToolLineHandle = context.ToolLineHandles.FirstOrDefault(x => x.IsMouseOver);
            if (nearestToolLineHandle != null)
            {
                context.SelectedHandle = nearestToolLineHandle;
                // No offset is recorded for a line drag, unlike a point drag.
                context.MouseDownDelta = default(Vector);
                context.MouseDownPoint = mousePoint;
                context.DraggingMode = DragMode.Normal;

                // While a line is dragged, line rules decide validity; MouseUp switches back to
                // point rules.
                ApplyPointsConfigurationValidator(context, new PerspectiveLineConfigurationValidator(context));
                return true;
            }

            return false;
        }

        protected bool TryApplyMouseDownOverPoints(Point mousePoint, MultiPointsPerspectiveContext context, DisplayArea displayArea)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (displayArea == null)
            {
                throw new ArgumentNullException("displayArea");
            }

            // Every point handle's hover flag is refreshed before the search, so flags from an
            // earlier position cannot match.
            context.ToolPointHandles.ForEach(x => x.UpdateMouseOverStatus(displayArea, context.ProjectionContext, mousePoint));

            IToolPointHandle nearestToolLineHandle = context.ToolPointHandles.FirstOrDefault(x => x.IsMouseOver);
            Point perspectiveMousePosition;
            // If the handle's screen position cannot be computed, the press is treated as a miss
            // and the caller tries lines.
            if ((nearestToolLineHandle != null) && (nearestToolLineHandle.TryGetScreenCoordinates(displayArea, context.ProjectionContext, out perspectiveMousePosition)))
            {
                context.SelectedHandle = nearestToolLineHandle;
                // Example: a click at (105, 98) on a handle drawn at (100, 100) stores an offset
                // of (5, -2).
                context.MouseDownDelta = (mousePoint - perspectiveMousePosition);
                context.MouseDownPoint = mousePoint;
                context.DraggingMode = DragMode.Normal;
                ApplyPointsConfigurationValidator(context, new PerspectivePointConfigurationValidator(context));
                return true;
            }

            return false;
        }

        private void ApplyPointsConfigurationValidator(MultiPointsPerspectiveContext context, IPointsConfigurationValidator pointsConfigurationValidator)
        {
            // Kept so it can be detached and disposed once the new validator is in place.
            IPointsConfigurationValidator oldPointsValidator = context.CurrentPointsValidator;
            // Subscribed before it becomes current, so no validity change from the new validator
            // is missed.
            pointsConfigurationValidator.ValidityChanged += OnValidityChanged;
            context.CurrentPointsValidator = pointsConfigurationValidator;

            // The bar's view model reflects the validator now in effect.
            toolControlBarViewModel.Update(context.CurrentPointsValidator);

            if (oldPointsValidator != null)
            {
                // Detaching stops a replaced validator from triggering command refreshes; each
                // call passes a fresh instance, so old and new are never the same.
                oldPointsValidator.ValidityChanged -= OnValidityChanged;

                (oldPointsValidator as IDisposable)?.Dispose();
            }
        }

        private void OnValidityChanged()
        {
            // Asks the host to re-query command states whenever the current validator reports a
            // validity change.
            commandRefreshService.RequestCanExecuteRefresh();
        }
    }
}
