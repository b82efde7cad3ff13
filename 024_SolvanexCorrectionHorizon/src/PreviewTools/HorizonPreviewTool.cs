/*
 * Implements an interactive preview tool for drawing and adjusting a horizon line on the displayed
 * image, registered through MEF as a shared part named "HorizonPreviewTool". Per-area state lives
 * in the HorizonContext built by CreateContext. The mouse handlers read and change its handles,
 * dragging mode and press point. PostRenderAreaInContext tries to initialize the context on each
 * render and then draws the overlay and line. A press grabs a point handle, grabs the line or arms
 * a free draw; moves drag or place endpoints; a release may request a horizon preview.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;

using Solvanex.Correction.Horizon.Context;


using PostSharp.Patterns.Contracts;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;

using PelveNex.Extensibility.Attributes;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Tools;

using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using Point = System.Windows.Point;
using Vector = System.Windows.Vector;

#endregion

namespace Solvanex.Correction.Horizon.PreviewTools
{
    [Export]
    [ExportModuleType("HorizonPreviewTool", typeof(IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HorizonPreviewTool : PreviewTool
    {
        #region Fields

        /// <summary>
        /// Single-entry mode description used only to build the PreviewMode passed to the base
        /// constructor.
        /// </summary>
        private static readonly ModeDescriptor HorizonModeDescriptor = new ModeDescriptor { { 2, false } };
        /// <summary>
        /// System drag distance in device-independent units. A free draw starts only after the
        /// pointer moves farther than this from the press point, so a plain click never creates a
        /// line. Example: with a threshold of 4, a move of (3,3) has length about 4.24 and starts
        /// the draw. The check uses the full vector length, not just the horizontal part.
        /// </summary>
        private static readonly double FreeDrawThreshold = SystemParameters.MinimumHorizontalDragDistance;
        private readonly ICustomizeContextService customizeContextService;
        private readonly ICropOverlayHelper cropOverlayHelper;
        private readonly ICursorsHelper cursorsHelper;
        private readonly ICursors cursors;
        /// <summary>
        /// One colour object shared by the control bar's colour box and by every context this tool
        /// creates. Its ColorChanged event is hooked in RegisterEvents to redraw the GPU control.
        /// </summary>
        private readonly ToolColor line1ToolColor = new HorizonLineToolColor(0xE7, 0xA1, 0x22);

        private PreviewToolCommandDescriptor commandDescriptor;
        /// <summary>
        /// Accepted region in relative image coordinates, 0 to 1 on both axes. IsValidPoint tests
        /// against it, and Rect.Contains counts points on the edges as inside.
        /// </summary>
        private Rect validArea = new Rect(0, 0, 1, 1);

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// RegisterEvents runs last, once all fields are set, so colour changes made from the
        /// control bar trigger a redraw from the start.
        /// </summary>
        [ImportingConstructor]
        internal HorizonPreviewTool([NotNull] ICustomizeContextService customizeContextService,
                                      [NotNull] ICropOverlayHelper cropOverlayHelper,
                                      [NotNull] ICursorsHelper cursorsHelper,
                                      [NotNull] ICursors cursors)
            : base(new PreviewMode(HorizonModeDescriptor))
        {
            this.customizeContextService = customizeContextService;
            this.cropOverlayHelper = cropOverlayHelper;
            this.cursorsHelper = cursorsHelper;
            this.cursors = cursors;
            this.RegisterEvents();
        }

        #endregion

        #region Public Properties

        public override bool IsLivePreviewTool
        {
            get 
            { 
                return false;
            }
        }

        public override IPreviewToolCommandDescriptor CommandDescriptor
        {
            get
            {
                // Created lazily on first access and then cached. The icon is loaded from a pack
                // URI into this assembly's resources, and MenuHorizon supplies both text
                // arguments.
                if (this.commandDescriptor == null)
                {
                    BitmapSource icon = new BitmapImage(new Uri(@"pack://application:,,,/Solvanex.Correction.Horizon;Component/Resources/horizon_mode_up.png"));
                    this.commandDescriptor = new PreviewToolCommandDescriptor(icon,
                                                                               Properties.Resources.MenuHorizon,
                                                                               Properties.Resources.MenuHorizon,
                                                                               true,
                                                                               0);
                }
                return this.commandDescriptor;
            }
        }

        public override bool AffectsToolControlBar
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each call returns a new control bar whose DataContext wraps the shared line colour.
        /// Edits made there therefore change the same object the contexts were given.
        /// </summary>
        public override FrameworkElement GetToolControlBar()
        {
            return new HorizonToolControlBar { DataContext = new PelveNex.UI.UI.Tools.ColorBoxViewModel.ColorBoxViewModel(this.line1ToolColor) };
        }

        /// <summary>
        /// Returns the default cursor unless the point maps inside the valid image area and an
        /// initialized context reports a handle under the pointer. A point handle then gives the
        /// hand cursor, and any other handle the four-way size cursor. UpdateMouseOverStatuses also
        /// updates hover state, so the control is invalidated whenever the context is initialized,
        /// even if nothing is hit.
        /// </summary>
        public override Cursor GetCursor(GpuControl control, DisplayArea displayArea, Point mousePoint, PreviewToolContext toolContext)
        {
            Cursor selectedCursor = Cursors.Default;

            if (this.IsValidPoint(toolContext, mousePoint))
            {
                HorizonContext customTiltContext = toolContext as HorizonContext;
                if (customTiltContext != null && customTiltContext.IsInitialized && displayArea != null)
                {
                    IToolHandle toolHandle = customTiltContext.UpdateMouseOverStatuses(displayArea, mousePoint);
                    if (toolHandle != null)
                    {
                        selectedCursor = toolHandle is ToolPointHandle ? this.cursors.HandCursor : Cursors.SizeAll;
                    }

                    control.Invalidate();
                }
            }

            return selectedCursor;
        }

        /// <summary>
        /// Active only while the tool is on. In split view it is active only for the element not
        /// marked as corrected.
        /// </summary>
        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription, bool isSplitView)
        {
            return this.IsActive && (!isSplitView || !modeDescription.IsCorrected);
        }

        /// <summary>
        /// Compatible only with modes that have exactly one element, and only when that element is
        /// active for this tool.
        /// </summary>
        public override bool IsModeCompatible(PreviewMode mode)
        {
            return mode.ModeDescription.Count == 1 && mode.ModeDescription.Any(this.IsAreaActiveForModeElement);
        }

        /// <summary>
        /// Only left-button presses on an initialized context inside the valid area are handled,
        /// and the result is true in every case. Point handles are tested before the line, so a
        /// point handle lying on the line takes priority.
        /// </summary>
        public override bool MouseDown(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl control)
        {
            HorizonContext context = toolContext as HorizonContext;
            if (displayArea != null && context != null && context.IsInitialized && context.MouseButton == MouseButtons.Left && this.IsValidPoint(toolContext, mousePoint))
            {
                // Hover status is refreshed on both point handles before choosing. FirstOrDefault
                // picks handle 1 when both are under the pointer.
                ToolPointHandle[] toolPointHandles =
                new[] { context.ToolPointHandle1, context.ToolPointHandle2 };
                toolPointHandles.ForEach(x => x.UpdateMouseOverStatus(displayArea, context.ProjectionContext, mousePoint));
                ToolPointHandle selectedPointHandle = toolPointHandles.FirstOrDefault(x => x.IsMouseOver);
                if (selectedPointHandle != null)
                {
                    Point selectedHandlePoint;
                    // Stores the offset from the handle's screen position to the press in
                    // MouseDownDelta. Example: a press at (105,52) on a handle at (100,50) gives
                    // (5,2). If the handle cannot be mapped to the screen, nothing is selected and
                    // the dragging mode is left as it was.
                    if (selectedPointHandle.TryGetScreenCoordinates(displayArea, context.ProjectionContext, out selectedHandlePoint))
                    {
                        context.SelectedHandle = selectedPointHandle;
                        context.MouseDownDelta = mousePoint - selectedHandlePoint;
                        context.MouseDownPoint = mousePoint;
                        context.DraggingMode = DragMode.Normal;
                    }
                }
                else
                {
                    // A press away from both point handles clears their selection before the line
                    // is tested. Grabbing the line uses a zero offset.
                    context.ToolPointHandle1.IsSelected = false;
                    context.ToolPointHandle2.IsSelected = false;
                    context.ToolLineHandle.UpdateMouseOverStatus(displayArea, context.ProjectionContext, mousePoint);
                    if (context.ToolLineHandle.IsMouseOver)
                    {
                        context.SelectedHandle = context.ToolLineHandle;
                        context.MouseDownDelta = new Vector(0, 0);
                        context.MouseDownPoint = mousePoint;
                        context.DraggingMode = DragMode.Normal;
                    }
                    else
                    {
                        // Nothing was grabbed. A press inside the drawing rectangle arms a free
                        // draw, which MouseMove starts once the threshold is passed; a press
                        // outside turns dragging off.
                        context.SelectedHandle = null;
                        if (displayArea.GetDrawRectangle().Contains(mousePoint))
                        {
                            context.MouseDownPoint = mousePoint;
                            context.DraggingMode = DragMode.BeginFreeDraw;
                        }
                        else
                        {
                            context.DraggingMode = DragMode.None;
                        }
                    }
                }
                control.Invalidate();
            }

            return true;
        }

        /// <summary>
        /// A preview is requested after a completed free draw, or after a Normal drag released with
        /// either Ctrl key down and a nonzero distance between press and release. A free draw that
        /// never passed the threshold is still BeginFreeDraw, so it previews nothing. Any
        /// HorizonContext leaves here with dragging set to None.
        /// </summary>
        public override bool MouseUp(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl control)
        {
            HorizonContext context = toolContext as HorizonContext;
            if (context != null)
            {
                if (context.DraggingMode == DragMode.FreeDraw || (context.DraggingMode == DragMode.Normal &&
                                                                 (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) &&
                                                                 (context.MouseDownPoint - mousePoint).Length > 0))
                {
                    context.PreviewHorizon();
                }
                context.DraggingMode = DragMode.None;
            }

            return true;
        }

        /// <summary>
        /// Always returns true. Work is done only while the left button is held on an initialized
        /// context with a dragging mode other than None.
        /// </summary>
        public override bool MouseMove(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl control)
        {
            HorizonContext customTiltContext = toolContext as HorizonContext;

            if (displayArea == null || customTiltContext == null || !customTiltContext.IsInitialized)
                return true;

            if (customTiltContext.MouseButton == MouseButtons.Left && customTiltContext.DraggingMode != DragMode.None)
            {
                if (customTiltContext.DraggingMode == DragMode.BeginFreeDraw || customTiltContext.DraggingMode == DragMode.FreeDraw)
                {
                    if (customTiltContext.DraggingMode == DragMode.BeginFreeDraw)
                    {
                        // Point 1 is placed at the original press point, not at the current
                        // pointer, so the line starts where the user pressed. Switching to
                        // FreeDraw here lets the block below set point 2 during this same move.
                        if ((mousePoint - customTiltContext.MouseDownPoint).Length > FreeDrawThreshold)
                        {
                            customTiltContext.ToolPointHandle1.TrySetFromScreenCoordinates(displayArea,customTiltContext.ProjectionContext, customTiltContext.MouseDownPoint, true);
                            customTiltContext.DraggingMode = DragMode.FreeDraw;
                        }
                    }
                    if (customTiltContext.DraggingMode == DragMode.FreeDraw)
                    {
                        // Every later free-draw move changes only point 2.
                        customTiltContext.ToolPointHandle2.TrySetFromScreenCoordinates(displayArea, customTiltContext.ProjectionContext, mousePoint, true);
                    }
                }
                else
                {
                    // Normal mode: the context moves the selected handle or line, using its stored
                    // selection and press offset.
                    customTiltContext.MoveSelectedHandle(displayArea, mousePoint);
                }

                control.Invalidate();
            }

            return true;
        }

        /// <summary>
        /// Initialization is retried on every render. Until it succeeds, nothing is drawn and the
        /// mouse handlers ignore the context. The draw order sets the overlap: crop overlay, then
        /// the line, then both handles, with the crosses on top.
        /// </summary>
        public override bool PostRenderAreaInContext(Color backgroundColor,
                                                     DisplayArea displayArea,
                                                     PreviewToolContext toolContext,
                                                     Connection gpuConnection,
                                                     GpuControl control)
        {
            base.PostRenderAreaInContext(backgroundColor, displayArea, toolContext, gpuConnection, control);
            HorizonContext customTiltContext = toolContext as HorizonContext;

            if (customTiltContext != null && displayArea != null)
            {
                customTiltContext.InitializeIfNeedeed(displayArea);
                if (customTiltContext.IsInitialized)
                {
                    this.cropOverlayHelper.TryDrawOverlay(displayArea, gpuConnection);
                    customTiltContext.LineControl.Draw(gpuConnection, displayArea, customTiltContext.ProjectionContext);
                    customTiltContext.HandleControl1.Draw(gpuConnection, displayArea, customTiltContext.ProjectionContext);
                    customTiltContext.HandleControl2.Draw(gpuConnection, displayArea, customTiltContext.ProjectionContext);
                    customTiltContext.LineControl.DrawCrosses(gpuConnection, displayArea, customTiltContext.ProjectionContext);
                }
            }

            return true;
        }

        /// <summary>
        /// Each context gets the customization service, its display area, a callback that redraws
        /// the GPU control, and the shared line colour.
        /// </summary>
        public override PreviewToolContext CreateContext(DisplayArea displayArea)
        {
            return new HorizonContext(this.customizeContextService,
                                      displayArea,
                                      this.InvalidateGpuControl,
                                      this.line1ToolColor);
        }

        /// <summary>
        /// Does nothing until the context is initialized. Unlike RevertChanges, it does not
        /// invalidate the control here.
        /// </summary>
        public override bool PreviewChanges(PreviewToolContext toolContext, GpuControl control)
        {
            HorizonContext customTiltContext = toolContext as HorizonContext;
            if (customTiltContext != null && customTiltContext.IsInitialized)
            {
                customTiltContext.PreviewHorizon();
            }

            return true;
        }

        /// <summary>
        /// Resetting redraws at once, so the reverted line shows without waiting for the next mouse
        /// event.
        /// </summary>
        public override bool RevertChanges(PreviewToolContext toolContext, GpuControl control)
        {
            HorizonContext customTiltContext = toolContext as HorizonContext;
            if (customTiltContext != null && customTiltContext.IsInitialized)
            {
                customTiltContext.ResetHorizon();
                control.Invalidate();
            }
            return true;
        }

        /// <summary>
        /// Applying is the same operation as previewing.
        /// </summary>
        public override bool ApplyTool(PreviewToolContext context, GpuControl control)
        {
            return this.PreviewChanges(context, control);
        }
        #endregion

        #region Private Methods
        private void RegisterEvents()
        {
            this.line1ToolColor.ColorChanged += this.OnLineColorChanged;
        }

        /// <summary>
        /// Subtracts the origin of context.AreaDown's display rectangle, maps the result to
        /// relative image coordinates through that area's zoom manager, and tests it against
        /// validArea. Example: with DisplayRect at (20,10), the point (120,60) becomes (100,50)
        /// before the zoom mapping.
        /// </summary>
        private bool IsValidPoint(PreviewToolContext context, Point absolutePoint)
        {
            Point relativePoint = absolutePoint - new Vector(context.AreaDown.DisplayRect.X, context.AreaDown.DisplayRect.Y);
            Point pTmp;
            pTmp = new Point();
            context.AreaDown.ZoomManager.ScreenToImageRelative(relativePoint, ref pTmp);
            return this.validArea.Contains(pTmp);
        }

        /// <summary>
        /// Any colour change, such as one from the control bar's colour box, triggers a redraw.
        /// </summary>
        private void OnLineColorChanged(Color color)
        {
            this.InvalidateGpuControl();
        }
        #endregion

    }
}
