/*
 * Implements a live preview tool for placing and editing red-eye regions on the image, with one
 * RedEyeContext per display area. The mouse handlers drive a drag state kept in the context.
 * MouseDown chooses None, BeginFreeDraw or Normal. MouseMove turns BeginFreeDraw into FreeDraw
 * once a drag threshold is passed, then reshapes or moves the selected region. MouseUp ends the
 * edit and resets the state. GetCursor reflects which part of a region is under the pointer. One
 * preferences controller, also given to the control bar and every context, carries the Ctrl-held
 * pupil display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solvanex.Correction.RedEyes.Context;
using Solvanex.Correction.RedEyes.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.CorrectionEngine.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using PelveNex.GPU;
using PelveNex.UI;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.Interfaces;
using PostSharp.Patterns.Contracts;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Solvanex.Correction.RedEyes.PreviewTool
{
  [ExportModuleType("RedEyePreviewTool", typeof (IPreviewTool))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public partial class RedEyePreviewTool : PelveNex.UI.UI.Viewing.Tools.PreviewTool
  {
    /// <summary>
    /// A one-entry mode descriptor shared by every instance and passed to the base constructor.
    /// </summary>
    private static readonly PreviewMode RedEyePreviewMode;
    /// <summary>
    /// The system's minimum horizontal drag distance; the pointer must move farther than this
    /// before a press counts as a drag.
    /// </summary>
    private static readonly double FreeDrawThreshold;
    /// <summary>
    /// Built from the cursor resource only on first need, then reused.
    /// </summary>
    private readonly Lazy<Cursor> lazyEyeCursor;
    private readonly ICustomizeContextService customizeContextService;
    private readonly Lazy<IPreviewToolCommandDescriptor> lazyCommandDescriptor;
    private readonly Rect validArea;
    private readonly IRedEyesPreferencesController redEyesPreferencesController;
    /// <summary>
    /// Last cursor chosen by GetCursor. It is returned unchanged while a drag is in progress and
    /// whenever no case assigns a new one.
    /// </summary>
    private Cursor currentCursor;
    /// <summary>
    /// Set by OnPreviewMouseMove and copied into the context on each post-render pass.
    /// </summary>
    private bool isMouseOverViewer;

    static RedEyePreviewTool()
    {
      FreeDrawThreshold = SystemParameters.MinimumHorizontalDragDistance;
      ModeDescriptor modeDescription = new ModeDescriptor()
      {
        {
          2,
          false
        }
      };
      RedEyePreviewMode = new PreviewMode(modeDescription);
    }

    [ImportingConstructor]
    public RedEyePreviewTool(ICustomizeContextService customizeContextService, ICursorsHelper cursorsHelper, IAppStartupService appStartupService, IMainWindowService mainWindowService)
      : this(customizeContextService, cursorsHelper, appStartupService, mainWindowService, new RedEyesPreferencesController())
    {
    }

    /// <summary>
    /// Regions may be added anywhere on the image (validArea is the whole normalized image). The
    /// hover state of the viewer follows the main window's mouse moves once the application has
    /// started and its main window exists.
    /// </summary>
    private RedEyePreviewTool(ICustomizeContextService customizeContextService, ICursorsHelper cursorsHelper, IAppStartupService appStartupService, IMainWindowService mainWindowService, IRedEyesPreferencesController redEyesPreferencesController)
      : base(RedEyePreviewTool.RedEyePreviewMode)
    {
      this.customizeContextService = customizeContextService;
      this.redEyesPreferencesController = redEyesPreferencesController;
      this.lazyEyeCursor = new Lazy<Cursor>(() => cursorsHelper.CreateScaledCursor(Resources.redeye_cursors));
      this.lazyCommandDescriptor = new Lazy<IPreviewToolCommandDescriptor>(this.CreateCommandDescriptor);
      this.validArea = new Rect(0.0, 0.0, 1.0, 1.0);
      appStartupService.ApplicationStarted += () => mainWindowService.MainWindow.PreviewMouseMove += this.OnPreviewMouseMove;
    }

    public override bool IsLivePreviewTool
    {
      get
      {
        return true;
      }
    }

    public override IPreviewToolCommandDescriptor CommandDescriptor
    {
      get
      {
        return this.lazyCommandDescriptor.Value;
      }
    }

    public override bool AffectsToolControlBar
    {
      get
      {
        return true;
      }
    }

    public override bool CloseTool(PreviewToolContext context, GpuControl control)
    {
      RedEyeContext redEyeContext = context as RedEyeContext;
      // Drops any drag in progress so a closed tool leaves no pending edit state; the result is
      // true in every case.
      if (redEyeContext != null && redEyeContext.DraggingMode != DragMode.None)
        redEyeContext.DraggingMode = DragMode.None;
      base.CloseTool(context, control);
      return true;
    }

    public override PreviewToolContext CreateContext(DisplayArea displayArea)
    {
      // Each display area gets its own context. InvalidateGpuControl is handed over as the redraw
      // callback, and the preferences controller is the same instance the control bar gets.
      return new RedEyeContext(this, this.customizeContextService, displayArea, new Action(base.InvalidateGpuControl), this.redEyesPreferencesController);
    }

    public override FrameworkElement GetToolControlBar()
    {
      // A new bar on each call, bound to the shared preferences controller, so its settings and
      // the Ctrl key act on the same state.
      return new RedEyesControlBar(this.redEyesPreferencesController);
    }

    public override Cursor GetCursor(GpuControl control, DisplayArea displayArea, Point mousePoint, PreviewToolContext toolContext)
    {
      RedEyeContext redEyeContext = toolContext as RedEyeContext;
      if (redEyeContext != null && displayArea != null)
      {
        // During a drag, hover is not re-evaluated, so the cursor from before the drag stays while
        // the pointer crosses other regions.
        if (redEyeContext.DraggingMode != DragMode.None)
          return this.currentCursor;
        redEyeContext.UpdateMouseOver(mousePoint);
        // Takes the first hovered red eye in list order.
        RedEye redEye = redEyeContext.RedEyes.FirstOrDefault<RedEye>(x => x.IsMouseOver);
        Position position = redEye != null ? redEye.GetMouseOverPosition() : Position.Undefined;
        switch (position)
        {
          case Position.TopLeft:
          case Position.BottomRight:
            this.currentCursor = Cursors.SizeNWSE;
            break;
          case Position.TopRight:
          case Position.BottomLeft:
            this.currentCursor = Cursors.SizeNESW;
            break;
          case Position.Inside:
            this.currentCursor = Cursors.SizeAll;
            break;
          case Position.Button:
            this.currentCursor = Cursors.Arrow;
            break;
          case Position.Undefined:
            // With nothing hovered, the eye cursor shows only where a region can be added;
            // elsewhere currentCursor keeps whatever the previous call set.
            if (this.CanAddRegion(redEyeContext, mousePoint, displayArea))
            {
              this.currentCursor = this.lazyEyeCursor.Value;
              break;
            }
            break;
          case Position.Top:
          case Position.Bottom:
            this.currentCursor = Cursors.SizeNS;
            break;
          case Position.Right:
          case Position.Left:
            this.currentCursor = Cursors.SizeWE;
            break;
          case Position.Radius:
            this.currentCursor = Cursors.Arrow;
            break;
        }
        // Redraws so that hover changes made by UpdateMouseOver become visible.
        control.Invalidate();
      }
      return this.currentCursor;
    }

    public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription, bool isSplitView)
    {
      // In split view only the uncorrected side is active, so an element with IsCorrected true
      // gives false. Outside split view every element is active while the tool is.
      if (this.IsActive)
        return !isSplitView || !modeDescription.IsCorrected;
      return false;
    }

    public override bool IsModeCompatible(PreviewMode mode)
    {
      // Only single-element modes qualify, and then only if that element passes
      // IsAreaActiveForModeElement.
      if (mode.ModeDescription.Count == 1)
        return mode.ModeDescription.Any<ModeDescriptorElement>(new Func<ModeDescriptorElement, bool>(this.IsAreaActiveForModeElement));
      return false;
    }

    public override bool PreviewKeyDown(PreviewToolContext toolContext, Key key, GpuControl control)
    {
      // The base class sees the key first; any key it handles goes no further.
      if (base.PreviewKeyDown(toolContext, key, control))
        return true;
      RedEyeContext redEyeContext = toolContext as RedEyeContext;
      // Keys act only when the viewer control has focus.
      if (redEyeContext == null || !control.Focused)
        return false;
      switch (key)
      {
        case Key.Delete:
          redEyeContext.DeleteRedEye();
          break;
        case Key.LeftCtrl:
        case Key.RightCtrl:
          // Pupils stay visible for as long as Ctrl is held; KeyUp clears the flag.
          this.redEyesPreferencesController.TemporarilyShowPupils = true;
          break;
        default:
          return false;
      }
      return true;
    }

    public override bool KeyUp(PreviewToolContext context, Key key, GpuControl control)
    {
      // Handled before the base class and without a focus or context check, so releasing Ctrl
      // always ends the temporary pupil display.
      if (key == Key.LeftCtrl || key == Key.RightCtrl)
      {
        this.redEyesPreferencesController.TemporarilyShowPupils = false;
        return true;
      }
      return base.KeyUp(context, key, control);
    }

    public override bool MouseDown(Point screenMousePoint, [NotNull] DisplayArea displayArea, PreviewToolContext toolContext, GpuControl control)
    {
      RedEyeContext redEyeContext = toolContext as RedEyeContext;
      if (redEyeContext != null)
      {
        // Press state is recorded for every button, before the button check below.
        redEyeContext.IsMouseDown = true;
        redEyeContext.MouseDownPoint = screenMousePoint;
        if (displayArea != null && redEyeContext.MouseButton == MouseButtons.Left)
        {
          // Any left press with a display area switches the context to manual mode, even if
          // nothing is then edited.
          redEyeContext.SwitchToManualMode();
          RedEye smallestMouseOverRedEye = redEyeContext.GetSmallestMouseOverRedEye();
          if (smallestMouseOverRedEye == null)
            redEyeContext.UpdateMouseOver(screenMousePoint);
          IToolHandle handle;
          // With no region hit, BeginFreeDraw is a pending state. MouseMove turns it into a new
          // region once the drag threshold is passed.
          if (smallestMouseOverRedEye == null)
            redEyeContext.DraggingMode = this.CanAddRegion(redEyeContext, screenMousePoint, displayArea) ? DragMode.BeginFreeDraw : DragMode.None;
          else if (this.TryGetMouseOverHandle(smallestMouseOverRedEye, out handle))
          {
            // A handle hit reshapes the region. It uses BeginFreeDraw like a new region, but
            // because a region is already under edit, MouseMove switches to FreeDraw without
            // creating one.
            handle.IsSelected = true;
            redEyeContext.DraggingMode = DragMode.BeginFreeDraw;
            redEyeContext.StartRedEyeEdition(smallestMouseOverRedEye);
          }
          else
          {
            // A hit on the region body away from any handle moves it; MouseMove's default branch
            // handles Normal.
            redEyeContext.DraggingMode = DragMode.Normal;
            redEyeContext.StartRedEyeEdition(smallestMouseOverRedEye);
          }
          RedEye editingControl = redEyeContext.EditingControl;
          if (editingControl != null)
            editingControl.UpdateMouseDownStatus(screenMousePoint);
        }
        else
        {
          // Other buttons, or a press without a display area, clear the selection and any drag.
          redEyeContext.EditingControl = null;
          redEyeContext.DraggingMode = DragMode.None;
        }
        control.Invalidate();
      }
      // Returns true whether or not a context was found.
      return true;
    }

    public override bool MouseUp(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl control)
    {
      RedEyeContext redEyeContext = toolContext as RedEyeContext;
      if (redEyeContext != null)
      {
        // Read before EndRedEyeEdition runs, so the release notice goes to the red eye that was
        // under edit at release.
        RedEye editingControl = redEyeContext.EditingControl;
        switch (redEyeContext.DraggingMode)
        {
          case DragMode.Normal:
            // A Normal press commits only after a real move. With a threshold of 4, a press at
            // (10,10) released at (12,13) has moved about 3.6 and is not committed.
            bool toBeCommited = (mousePoint - redEyeContext.MouseDownPoint).Length > RedEyePreviewTool.FreeDrawThreshold;
            redEyeContext.EndRedEyeEdition(toBeCommited);
            break;
          case DragMode.BeginFreeDraw:
          case DragMode.FreeDraw:
            // Free-draw states always commit, including a press that never passed the threshold.
            redEyeContext.EndRedEyeEdition(true);
            break;
        }
        // Resets for every drag mode, including None.
        redEyeContext.DraggingMode = DragMode.None;
        redEyeContext.IsMouseDown = false;
        if (editingControl != null)
          editingControl.UpdateMouseUpStatus(mousePoint);
      }
      return true;
    }

    public override bool MouseMove(Point screenMousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl control)
    {
      if (displayArea == null)
        return true;
      RedEyeContext redEyeContext = toolContext as RedEyeContext;
      // Moves matter only while the left button drives an active drag; true is returned either
      // way.
      if (redEyeContext == null || redEyeContext.MouseButton != MouseButtons.Left || redEyeContext.DraggingMode == DragMode.None)
        return true;
      Point imageRelative = default(Point);
      // Round-trips the point through image-relative coordinates, so the edits below use the point
      // as the zoom manager maps it rather than the raw input.
      displayArea.ZoomManager.ScreenToImageRelative(screenMousePoint, ref imageRelative);
      displayArea.ZoomManager.ImageRelativeToScreen(imageRelative, ref screenMousePoint);
      switch (redEyeContext.DraggingMode)
      {
        case DragMode.BeginFreeDraw:
          // Nothing happens until the threshold is passed. After that, an empty selection starts a
          // new region at the current point. Both cases continue as FreeDraw.
          if ((screenMousePoint - redEyeContext.MouseDownPoint).Length > RedEyePreviewTool.FreeDrawThreshold)
          {
            if (redEyeContext.Mode == RedEyeLocateMode.DetectedEyes)
              redEyeContext.SwitchToManualMode();
            if (redEyeContext.EditingControl == null)
            {
              // Starts the region at the current point, not at MouseDownPoint.
              redEyeContext.StartNewRedEyeRegion(screenMousePoint);
              redEyeContext.DraggingMode = DragMode.FreeDraw;
              break;
            }
            redEyeContext.DraggingMode = DragMode.FreeDraw;
            break;
          }
          break;
        case DragMode.FreeDraw:
          if (redEyeContext.Mode == RedEyeLocateMode.DetectedEyes)
            redEyeContext.SwitchToManualMode();
          // Every move after the threshold reshapes the selected region toward the current point.
          redEyeContext.EditSelectedRedEye(screenMousePoint);
          break;
        // Reached for Normal.
        default:
          // Moves first, then switches to manual mode if the context is still in DetectedEyes, the
          // reverse of the FreeDraw order.
          redEyeContext.MoveSelectedRedEye(screenMousePoint);
          if (redEyeContext.Mode == RedEyeLocateMode.DetectedEyes)
          {
            redEyeContext.SwitchToManualMode();
            break;
          }
          break;
      }
      // Redraws after every handled move, including BeginFreeDraw moves still under the threshold.
      control.Invalidate();
      return true;
    }

    public override bool PostRenderAreaInContext(Color backgroundColor, [NotNull] DisplayArea displayArea, PreviewToolContext toolContext, Connection gpuConnection, GpuControl control)
    {
      // Base content is drawn first so the regions are overlaid on it.
      base.PostRenderAreaInContext(backgroundColor, displayArea, toolContext, gpuConnection, control);
      RedEyeContext redEyeContext = toolContext as RedEyeContext;
      if (redEyeContext != null)
      {
        // Pushed every frame, so the context always holds the latest hover state from
        // OnPreviewMouseMove.
        redEyeContext.IsMouseOver = this.isMouseOverViewer;
        // Regions are not drawn while the area blinks the as-shot image or while pupils are
        // hidden. A true result reports that this tool drew.
        if (!displayArea.BlinkAsShot && redEyeContext.ShowPupils)
        {
          redEyeContext.Draw(gpuConnection);
          return true;
        }
      }
      return false;
    }

    public override bool RevertChanges(PreviewToolContext toolContext, GpuControl control)
    {
      RedEyeContext redEyeContext = toolContext as RedEyeContext;
      // Both the context and the control are needed; the result is true regardless.
      if (redEyeContext != null && control != null)
      {
        redEyeContext.Reset();
        control.Invalidate();
      }
      return true;
    }

    private bool CanAddRegion(RedEyeContext context, Point screenMousePoint, DisplayArea displayArea)
    {
      // Checks in order: the context must allow a region, the point must lie inside the image, it
      // must project back to the input image, and its normalized position must fall within
      // validArea.
      if (context != null && context.CanAddRegion)
      {
        // Makes the point relative to AreaDown's display rectangle. With that rectangle at
        // (100,50), a mouse at (130,70) becomes (30,20) before ScreenToImage.
        Point point = screenMousePoint - new Vector((double) context.AreaDown.DisplayRect.X, (double) context.AreaDown.DisplayRect.Y);
        Point imagePoint = default(Point);
        displayArea.ZoomManager.ScreenToImage(point, ref imagePoint);
        if (!new Rect(displayArea.ZoomManager.ImageSize).Contains(imagePoint))
          return false;
        IProjectionContext projectionContext = context.ProjectionContext;
        Point target;
        // Maps from the output image to the input image; a point that cannot be projected cannot
        // receive a region.
        if (projectionContext.TryProject(projectionContext.OutputImageId, imagePoint, projectionContext.InputImageId, out target))
        {
          Point normalized;
          projectionContext.TryConvertToNormalizedCoordinates(projectionContext.InputImageId, target, out normalized);
          return this.validArea.Contains(normalized);
        }
      }
      return false;
    }

    private IPreviewToolCommandDescriptor CreateCommandDescriptor()
    {
      // The description resource fills both text arguments.
      return new PreviewToolCommandDescriptor(new BitmapImage(new Uri("pack://application:,,,/Dop.Correction.RedEyes;Component/Resources/redeye-tool.png")), Resources.RedEyesDescription, Resources.RedEyesDescription, true, 0, null);
    }

    private bool TryGetMouseOverHandle(RedEye redEye, out IToolHandle handle)
    {
      // Adapts GetMouseOverHandle to the Try pattern: a null handle means no handle is under the
      // pointer.
      handle = redEye.GetMouseOverHandle();
      return handle != null;
    }

    private void OnPreviewMouseMove(object sender, MouseEventArgs e)
    {
      bool isMouseOver = this.IsMouseOverControl();
      // Invalidates only when the hover state flips, so ordinary moves over the window cause no
      // redraw.
      if (this.isMouseOverViewer == isMouseOver)
        return;
      this.isMouseOverViewer = isMouseOver;
      this.InvalidateGpuControl();
    }
  }
}
