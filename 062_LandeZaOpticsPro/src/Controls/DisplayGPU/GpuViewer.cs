using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.DefaultTool;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.Extensibility;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Tools;
using PelveNex.UI.UI.ZoomManager;
using Transform2D = PelveNex.GPU.Transform2D;
using WinWPF = System.Windows;
using System.Windows.Input;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
	using Services = PelveNex.Extensibility.Services;
	public partial class GpuViewer : GpuControl
    {
        #region enums, consts, delegates, events, variables

        public enum BusyState
        {
            /// <summary>
            /// The default value, so a new viewer starts idle and draws no spinner.
            /// </summary>
            Idle = 0,

            /// <summary>
            /// The underlying core feature is busy, show a spinlock.
            /// </summary>
            Busy
        }

        /// <summary>
        /// Milliseconds between busy repaints, about 10 per second.
        /// </summary>
        private const int BusyInterval = 100;

        public event MoveInDisplayAreaHandler MoveAreaEvent;
        public delegate void MoveInDisplayAreaHandler(DisplayArea area, WinWPF.Point point);

        public event Action<GpuViewer> ToolChanged;

        /// <summary>
        /// Triggered when the BlinkAsShot blinking is starting/stopping
        /// true => blinking start
        /// false => blinking stop
        /// </summary>
        public event Action<bool> BlinkAreaAsShotChanged;

        private readonly IDopSelectionManager selectionManager;

        private readonly Dictionary<KeyGesture, IPreviewTool> overrideToolsDictionary = new Dictionary<KeyGesture, IPreviewTool>();

        private bool requestBusyTimerStop;

        private System.Threading.Timer busyTimer;

        private DisplayArea hitAreaMouseDown;
        private Texture busyTexture;
        private readonly object busyTimerLock = new object();

        private bool blockRendering;
        private BusyState busyState;

        private bool captureReentry;
        private IPreviewTool capturedTool;
        private PreviewToolContext contextCaptured;
        private PreviewToolContext contextOverrideTool;
        private PreviewToolContext contextTool;

        private IPreviewTool currentTool;
        private List<DisplayArea> displayAreasList;

        private IPreviewTool overrideTool;
        private IPreviewTool cursorTool;

        private Texture voidTexture;
        private VoidMessage xamlVoidMessage;
        #endregion

        #region Properties

        public bool BlockRendering
        {
            get => blockRendering;

            set => blockRendering = value;
        }

        public BusyState Busy
        {
            get => busyState;
            set
            {
                // Setting the same state again does nothing, so repeated Busy assignments never
                // restart the timer.
                if (busyState == value)
                {
                    return;
                }

                busyState = value;

                // Starting is immediate, but stopping is left to the timer itself. The Idle branch
                // queues one repaint so the spinner disappears without waiting for a tick.
                if (busyState == BusyState.Busy)
                {
                    StartBusyClock();
                }
                else
                {
                    WinWPF.Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Render,
                        new Action(Invalidate));
                }
            }
        }

        /// <summary>
        /// Gets/Sets the cursor used in the display.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                // Each read hit-tests and queries tools, so reading Cursor is not free.
                Cursor toolCursor = GetToolCursor();
                if (toolCursor != null)
                    return toolCursor;

                return base.Cursor;
            }
        }

        /// <summary>
        /// Gets the list of displays areas.
        /// </summary>
        public List<DisplayArea> DisplayAreasList
        {
            get => displayAreasList;
            set
            {
                // The previous list instance is cleared in place, and reassigning the same
                // instance leaves it empty. The value must not be null, because events are
                // registered on each element.
                UnregisterDisplayAreaEvents();
                DisposeDisplayAreas();

                displayAreasList = value;

                RegisterDisplayAreaEvents();
            }
        }

        /// <summary>
        /// Gets the tool.
        /// </summary>
        public IPreviewTool Tool
        {
            get => overrideTool;

            private set
            {
                overrideTool = value;

                // Create a context for the override tool
                CreateToolContext(overrideTool, ref contextOverrideTool);

                // Get a new frame
                Refresh();
            }
        }

        /// <summary>
        /// Gets the rendering target of this GPU viewer
        /// </summary>
        protected WinWPF::IInputElement Target { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GpuViewer"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="target">The rendering target of this GPU viewer. This is provided to the close current tool command</param>
        public GpuViewer(WindowsFormsHost host, WinWPF::IInputElement target)
            : base(host)
        {
            // Initialization
            displayAreasList = new List<DisplayArea>(); // should never be null
            InitializeComponent();

            // Init internal variables
            Target = target;

            // Register events
            selectionManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>();
            selectionManager.PrimarySelectedItemChanged += SelectionManagerPrimarySelectedItemChanged;
        }

        #endregion

        #region methods
        public void AddOverrideTool(Key key, ModifierKeys modifiers, IPreviewTool tool)
        {
            // Compares key and modifiers instead of looking up the dictionary key, so the check
            // does not depend on how KeyGesture instances compare.
            if (overrideToolsDictionary.Any(pair => pair.Key.Key == key && pair.Key.Modifiers == modifiers))
            {
                throw new InvalidOperationException($"The gesture is already assigned {key}+{modifiers}");
            }

            overrideToolsDictionary.Add(new KeyGesture(key, modifiers), tool);
            // Destroy unsubscribes these, so every tool added here must stay in the dictionary.
            RegisterPreviewToolEvents(tool);
        }

        private void SelectionManagerPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            if (args.NewPrimarySelectedItem == null)
            {
                CloseCurrentToolIfAny();
            }
            else if (!args.NewPrimarySelectedItem.CanProcess)
            {
                var currentTool = GetCurrentTool();
                // The Before and default tools stay open when the selected item cannot be
                // processed; any other tool is closed.
                bool isRunningSpecialTool = currentTool == StandardTools.ToolBefore || currentTool == StandardTools.DefaultTool;

                if (!isRunningSpecialTool)
                {
                    CloseCurrentToolIfAny();
                }
            }
        }

        private void CloseCurrentToolIfAny()
        {
            SingletonProviderBase<DispatcherHelper, PelveNex.Interfaces.IDispatcherHelper>.Instance.DispatchAsync(() =>
            {
                // Checked again when the dispatched action runs, since the tool may have changed
                // since it was queued.
                if (GetCurrentTool() != null)
                {
                    PreviewTool.ChangeToolCommand.Execute(GetCurrentTool(), Target);
                }
            }, DispatcherPriority.Normal, false);
        }

        /// <summary>
        /// Converts point given in (resolution-independent) Device Independent Pixels to
        /// the (resolution-dependent) pixels.
        /// </summary>
        public WinWPF::Rect DipToPxl(WinWPF::Rect rect)
        {
            WinWPF::Rect result = rect;
            var scale = GetScaleFactor();
            // At a factor of 1.25, a rect 80 DIPs wide becomes 100 pixels.
            result.X = rect.X * scale.Width;
            result.Y = rect.Y * scale.Height;
            result.Width = rect.Width * scale.Width;
            result.Height = rect.Height * scale.Height;
            return result;
        }

        /// <summary>
        /// Destroy the display
        /// </summary>
        public void Destroy()
        {
            // The timer is stopped first, so no further ticks queue repaints once the handle is
            // destroyed.
            StopBusyClock();
            overrideToolsDictionary.ForEach(x => UnregisterPreviewToolEvents(x.Value));
            DestroyHandle();
        }

        public int FindAreaIndex (short imageIndex)
        {
            return -1;
        }

        /// <summary>
        /// Occurs when [on key down].
        /// </summary>
        /// <param name="e">The e.</param>
        public void GpuDisplayBaseKeyDown(KeyEventArgs e)
        {
            if (!IsHierarchieVisible())
            {
                return;
            }

            // While a tool holds the mouse, it receives every key and nothing else reacts,
            // including gesture activation.
            if (capturedTool != null)
            {
                if (contextCaptured != null)
                {
                    capturedTool.KeyDown(contextCaptured, e.Key, this);
                }
                return;
            }

            if (ToolCheck(out var tool, out var toolContext) && tool.KeyDown(toolContext, e.Key, this))
            {
                return;
            }

            IPreviewTool localOverrideTool = OverrideMatchesEvent(e);
            if (localOverrideTool == null)
            {
                return;
            }

            if (tool == localOverrideTool)
            {
                return;
            }

            // The gesture's tool is already the override tool, so it is not activated again on key
            // repeat.
            if (Tool == localOverrideTool)
            {
                return;
            }

            localOverrideTool.IsActive = true;
            Cursor = GetToolCursor();
            // Focus is taken so the matching key up arrives here and can deactivate the tool.
            Focus();
        }

        /// <summary>
        /// Occurs when [on lost focus].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void GpuDisplayBaseLostFocus(object sender, EventArgs e)
        {
            // Key up will not reach this control after focus is lost, so the gesture tool is
            // deactivated here instead of staying on.
            var previewTool = overrideToolsDictionary.FirstOrDefault(pair => pair.Value == overrideTool).Value;

            // Remove the current tool
            if (previewTool != null)
            {
                previewTool.IsActive = false;
                Cursor = null;
            }
        }

        /// <summary>
        /// Occurs when [gpu display base mouse wheel].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        public virtual new void GpuDisplayBaseMouseWheel(object sender, MouseEventArgs e)
        {
            if (selectionManager.PrimarySelectedItem == null || !selectionManager.PrimarySelectedItem.CanProcess)
            {
                return;
            }

            WinWPF::Point point = new WinWPF::Point(e.X, e.Y);

            object hitNoted = HitTestPriority(point);
            if (hitNoted == null)
            {
                DisplayArea hitArea = HitTestArea(point);
                if (hitArea != null && e.Delta != 0)
                {
                    // The active tool gets the wheel first. If it handles the wheel, no zoom
                    // happens.
                    if (currentTool != null && contextTool != null && currentTool.MouseWheel(contextTool, hitArea, e.Delta))
                    {
                        Cursor = GetToolCursor();

                        return;
                    }

                    // No zoom is computed without a valid image, since the zoom manager's sizes
                    // would be meaningless.
                    if (!hitArea.ZoomManager.IsImageValid())
                        return;

                    // One notch reports 120, so 240 means two zoom steps in, and -120 means one
                    // step out.
                    double nbFactor = e.Delta / 120.0;

                    double factor = hitArea.ZoomManager.Zoom;
                    double newFactor = ZoomManagerUtils.MatchNextZoomValue(factor, nbFactor, ZoomManagerUtils.ComputeFitToScreenZoomValue(hitArea.ZoomManager.ImageSize, hitArea.ZoomManager.ViewportSize, hitArea.ZoomManager.Orientation));

                    // Cursor position relative to the area's top-left. For an area at x 200 and a
                    // cursor at 600, this gives 400.
                    WinWPF::Point posInViewport = new WinWPF::Point(e.Location.X - hitArea.DisplayRect.X, e.Location.Y - hitArea.DisplayRect.Y);

                    // center of the viewport
                    double posXInItem = (hitArea.ZoomManager.ViewportSize.Width / 2 - posInViewport.X) / newFactor;
                    double posYInItem = (hitArea.ZoomManager.ViewportSize.Height / 2 - posInViewport.Y) / newFactor;
                    // Offset from the cursor to the viewport centre, in image units at the new
                    // zoom. For a viewport 800 wide, cursor at 400 and zoom 2: (400 - 400) / 2 =
                    // 0. With the cursor at 600: (400 - 600) / 2 = -100.
                    Vector2D vector2D = new Vector2D((float)posXInItem, (float)posYInItem);

                    // We get the center of the zoom. that shifted to fit with the user position in image
                    // first take the center absolute position
                    WinWPF::Size itemSize = hitArea.GetItemSize();

                    WinWPF::Point newCenterpoint;
                    newCenterpoint = default(WinWPF::Point);

                    // convert the short point to inner image position
                    hitArea.ZoomManager.ScreenToImage(hitArea.ZoomManager.ViewportSize, itemSize, posInViewport, ref newCenterpoint);

                    Transform2D containerRotationTransform2D = new Transform2D();
                    // Rotating by minus the orientation turns the screen-axis offset into image
                    // axes before adding it to an image point.
                    containerRotationTransform2D = containerRotationTransform2D.Rotate(new Rotation2D((float)-ZoomManager.DegToRad(hitArea.ZoomManager.Orientation)));
                    vector2D = vector2D.Transform(containerRotationTransform2D);
                    // Adding the offset to the image point under the cursor gives the point that
                    // must become the new centre. That keeps the same image point under the cursor
                    // after the zoom.
                    newCenterpoint.X += vector2D.x;
                    newCenterpoint.Y += vector2D.y;

                    // finally get the relative center after zoom
                    WinWPF::Point newRelativeCenter = ZoomManagerUtils.AbsoluteToRelativePoint(newCenterpoint, newFactor, itemSize, hitArea.ZoomManager.ViewportSize, hitArea.ZoomManager.Orientation);
                    WinWPF::Point newCenterAbsolutePoint = ZoomManagerUtils.RelativeToAbsolutePoint(newRelativeCenter, newFactor, hitArea.ZoomManager.ImageSize, hitArea.ZoomManager.ViewportSize, hitArea.ZoomManager.Orientation);

                    // The zoom is not applied here. It is raised as a routed event on the host
                    // with the computed centre and factor.
                    Host.RaiseEvent(new ZoomViewportRoutedEventArgs(ZoomViewportUse.ZoomAndViewport, hitArea, newCenterAbsolutePoint, newFactor, true, DefaultTool.ChangeZoomEvent));
                }
            }

            Cursor = GetToolCursor();
        }

        /// <summary>
        /// Occurs when [preview key down].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        public void GpuDisplayBasePreviewKeyDown(KeyEventArgs e)
        {
            if (!IsHierarchieVisible())
            {
                return;
            }

            if (ToolCheck(out var tool, out var toolContext) && tool.PreviewKeyDown(toolContext, e.Key, this))
            {
                e.Handled = true;
                return;
            }

            IPreviewTool localOverrideTool = OverrideMatchesEvent(e);
            if (localOverrideTool == null)
            {
                return;
            }

            var focusedElement = Keyboard.FocusedElement;
            // The key is marked handled only when the host already has keyboard focus; otherwise
            // it keeps routing.
            if (focusedElement == Host)
            {
                Keyboard.Focus(Host);
                e.Handled = true;
            }

            GpuDisplayBaseKeyDown(e);
        }

        /// <summary>
        /// Occurs when [preview key up].
        /// </summary>
        /// <param name="e">The e.</param>
        public void GpuDisplayBasePreviewKeyUp(KeyEventArgs e)
        {
            if (capturedTool != null)
            {
                // Signal handled to ensure WPF does not screw with our focus
                e.Handled = true;

                if (contextCaptured != null)
                {
                    capturedTool.KeyUp(contextCaptured, e.Key, this);
                }

                return;
            }

            if (ToolCheck(out var tool, out var toolContext) && tool.KeyUp(toolContext, e.Key, this))
            {
                e.Handled = true;
                return;
            }

            cursorTool = null;
            // Releasing an unrelated key keeps the override tool active while its own gesture is
            // still held.
            if (overrideTool != null && !IsToolGestureActive(overrideTool))
            {
                overrideTool.IsActive = false;
                Cursor = null;
            }
        }

        /// <summary>
        /// Gets the context for the current tool.
        /// </summary>
        /// <returns>
        /// The <see cref="PreviewToolContext"/> object for the current tool.
        /// </returns>
        public PreviewToolContext GetCurrentContext()
        {
            return contextTool;
        }

        /// <summary>
        /// Gets the curent tool.
        /// </summary>
        /// <returns>
        /// The <see cref="IPreviewTool"/> object for the current tool.
        /// </returns>
        public IPreviewTool GetCurrentTool()
        {
            return currentTool;
        }

        /// <summary>
        /// Gets the scale factor containing graphic point per inch
        /// </summary>
        public System.Drawing.SizeF GetScaleFactor()
        {
            // Changes the control's scaling mode from the designer's Font mode on every call.
            AutoScaleMode = AutoScaleMode.Dpi;

            // dpi increased size
            System.Drawing.SizeF increasedDpiSize = CurrentAutoScaleDimensions;

            // compute the scale factor (ScaleFactor is PresentationSource.GetDpiX(window))
            return new System.Drawing.SizeF(increasedDpiSize.Width / 96f, increasedDpiSize.Height / 96f);
        }

        /// <summary>
        /// Tests if the point is over an area.
        /// </summary>
        /// <param name="hitPoint">The point.</param>
        /// <returns></returns>
        public DisplayArea HitTestArea(WinWPF::Point hitPoint)
        {
            PointHitTestParameters hitTestParameters = new PointHitTestParameters(hitPoint);
            return HitTestArea(hitTestParameters);
        }

        /// <summary>
        /// Finds the display area at th specified position and returns it
        /// </summary>
        /// <param name="hitTestParameters">The point test parameters.</param>
        /// <returns>returns the display area that contains the given point, null if none.</returns>
        public DisplayArea HitTestArea(PointHitTestParameters hitTestParameters)
        {
            // Null entries are skipped. Where areas overlap, the first in list order wins.
            return displayAreasList
                .Where(area => area != null)
                .FirstOrDefault(area => area.DisplayRect.Contains(hitTestParameters.HitPoint));
        }

        /// <summary>
        /// Finds the display area at th specified position and returns it
        /// </summary>
        /// <param name="hitTestParameters">The geometry test parameters.</param>
        /// <returns>returns the display area that contains the given point (or one of them), if not it returns the one being intersecting, null if none.</returns>
        public DisplayArea HitTestArea(GeometryHitTestParameters hitTestParameters)
        {
            DisplayArea bestintersectionArea = null;

            foreach (DisplayArea area in displayAreasList)
            {
                // An area fully containing the geometry wins at once. Otherwise the first
                // intersecting area in list order is returned.
                if (area.DisplayRect.Contains(hitTestParameters.HitGeometry.Bounds))
                {
                    return area;
                }
                if (bestintersectionArea == null)
                {
                    // Keep an intersection area, and continue searching a better candidate (fully encapsulated)
                    if (area.DisplayRect.IntersectsWith(hitTestParameters.HitGeometry.Bounds))
                    {
                        bestintersectionArea = area;
                    }
                }
            }
            return bestintersectionArea;
        }

        /// <summary>
        /// Indicates whether the specified tool is the current tool.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <returns>
        ///   <c>true</c> if the specified tool is the current tool; otherwise, <c>false</c>.
        /// </returns>
        public bool IsToolCurrent(PreviewTool tool)
        {
            return (currentTool != null && currentTool.Equals(tool));
        }

        /// <summary>
        /// Converts point given in (resolution-dependent) pixels to
        /// the (resolution-independent) Device Independent Pixels.
        /// </summary>
        public WinWPF::Rect PxlToDip(WinWPF::Rect rect)
        {
            WinWPF::Rect result = rect;
            var scale = GetScaleFactor();
            // Inverse of DipToPxl: at 1.25, 100 pixels become 80 DIPs.
            scale.Width = 1.0f / scale.Width;
            scale.Height = 1.0f / scale.Height;
            result.X = rect.X * scale.Width;
            result.Y = rect.Y * scale.Height;
            result.Width = rect.Width * scale.Width;
            result.Height = rect.Height * scale.Height;
            return result;
        }

        /// <summary>
        /// Converts point given in (resolution-dependent) pixels to
        /// the (resolution-independent) Device Independent Pixels.
        /// </summary>
        public WinWPF::Size PxlToDip(WinWPF::Size size)
        {
            WinWPF::Size result = size;
            var scale = GetScaleFactor();
            scale.Width = 1.0f / scale.Width;
            scale.Height = 1.0f / scale.Height;
            result.Width = size.Width * scale.Width;
            result.Height = size.Height * scale.Height;
            return result;
        }

        /// <summary>
        /// Causes the gpu viewer to redraw the current tool
        /// </summary>
        public void ResetTools(PreviewTool tool)
        {
            // Contexts are never rebuilt while a tool holds the mouse, so a drag keeps its
            // context.
            if (capturedTool != null && contextCaptured != null)
            {
                return;
            }
            if (overrideTool != null && overrideTool.Equals(tool))
            {
                PreviewToolContext old = contextOverrideTool;
                CreateToolContext(overrideTool, ref contextOverrideTool);
                // Tools may return the same context instance, so the old one is disposed only when
                // it was replaced.
                if (old != null && old != contextOverrideTool)
                {
                    old.Dispose();
                }

                Refresh();
            }
            else if (currentTool != null && currentTool.Equals(tool))
            {
                PreviewToolContext old = contextTool;
                CreateToolContext(currentTool, ref contextTool);
                if (old != null && old != contextTool)
                {
                    old.Dispose();
                }

                Refresh();
            }
        }

        /// <summary>
        /// Reset the void message texture
        /// </summary>
        public void ResizeVoidMessage()
        {
            if (voidTexture != null)
            {
                voidTexture.Dispose();
                voidTexture = null;
            }

            if (xamlVoidMessage != null)
            {
                // The texture is built for the current client size, so it must be rebuilt after a
                // resize.
                WinWPF::Rect rc = new WinWPF::Rect(ClientRectangle.Left, ClientRectangle.Top,
                    ClientRectangle.Width, ClientRectangle.Height);
                TextureHelper.CreateTextureIfRequired(ref voidTexture, () =>
                {
                    return TextureHelper.LayoutAndCreateTextureVisual(new WinWPF::Thickness(10), rc, xamlVoidMessage, ref voidTexture);
                });
            }
        }

        /// <summary>
        /// Sets the current tool.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="context">The context.</param>
        /// <param name="looseContext">
        /// Indicates whether the current context should be used or destroyed
        /// and a new one created on the callees behalf.
        /// </param>
        public void SetCurrentTool(IPreviewTool tool, PreviewToolContext context, bool looseContext)
        {
            currentTool = tool;

            // Destroy the tool context if needed
            if (looseContext)
            {
                // Clearing the field drops the old context without disposing it here.
                contextTool = null;
            }

            // Destroy the old context if any and set a new one
            if (context == null)
            {
                CreateToolContext(currentTool, ref contextTool);
            }
            else
            {
                if (contextTool != null && contextTool != context)
                {
                    contextTool.Dispose();
                }

                contextTool = context;
            }

            // Get the cursor for this tool
            Cursor = GetToolCursor();
			
            // Raised after the cursor is updated, so handlers see the new tool's cursor.
            ToolChanged?.Invoke(this);
        }

        /// <summary>
        /// Set the tool items.
        /// </summary>
        public void SetToolsItem()
        {
            if (capturedTool != null && contextCaptured != null)
            {
                return;
            }
            if (overrideTool != null)
            {
                PreviewToolContext old = contextOverrideTool;
                contextOverrideTool = overrideTool.OnItemChanged(contextOverrideTool);

                if (old != null && old != contextOverrideTool)
                {
                    old.Dispose();
                }
            }
            if (currentTool != null)
            {
                PreviewToolContext old = contextTool;
                contextTool = currentTool.OnItemChanged(contextTool);

                if (old != null && old != contextTool)
                {
                    old.Dispose();
                }
            }
        }

        /// <summary>
        /// Uses the supplied message to create a void message texture
        /// </summary>
        public void SetVoidMessage(string message)
        {
            TextureHelper.DisposeTexture(ref voidTexture);

            xamlVoidMessage = new VoidMessage(message);

            WinWPF::Rect rc = new WinWPF::Rect(ClientRectangle.Left, ClientRectangle.Top,
                    ClientRectangle.Width, ClientRectangle.Height);
            TextureHelper.CreateTextureIfRequired(ref voidTexture, () =>
            {
                return TextureHelper.LayoutAndCreateTextureVisual(new WinWPF::Thickness(10), rc, xamlVoidMessage, ref voidTexture);
            });
        }

        /// <summary>
        /// Starts a timer that will cause the display to be repainted on fixed interval
        /// until BusyClock state becomes Idle or StopBusyClock() is called
        /// </summary>
        public void StartBusyClock()
        {
            // Cleared first, so going Busy again between the two stopping ticks cancels a pending
            // stop and the existing timer keeps running.
            requestBusyTimerStop = false;

            lock (busyTimerLock)
            {
                // Only one timer ever exists. A due time of 0 repaints immediately, then every
                // BusyInterval.
                if (busyTimer == null)
                {
                    // Callback every 100ms (which is ~10fps)
                    busyTimer = new System.Threading.Timer(
                        OnTimerEvent,
                        null,
                        0,
                        BusyInterval);
                }
            }
        }

        /// <summary>
        /// Resets the update timer
        /// </summary>
        public void StopBusyClock()
        {
            lock (busyTimerLock)
            {
                if (busyTimer != null)
                {
                    busyTimer.Dispose();
                    busyTimer = null;
                }
            }
        }

        /// <summary>
        /// Causes the gpu viewer to redraw the current tool
        /// </summary>
        public void UpdateToolArea()
        {
            if (overrideTool != null)
            {
                PreviewToolContext old = contextOverrideTool;
                contextOverrideTool = overrideTool.OnAreaChanged(contextOverrideTool);

                if (old != null && old != contextOverrideTool)
                {
                    old.Dispose();
                }
            }
            if (currentTool != null)
            {
                PreviewToolContext old = contextTool;
                contextTool = currentTool.OnAreaChanged(contextTool);

                if (old != null && old != contextTool)
                {
                    old.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieve what index of area this viewer is wanting to display for a ModeElement, -1 if not wanting
        /// specified modeElement. Usually, for each modeElement, the viewer will specify the area that it would like to see
        /// displayed
        /// ie: displayRaw==0 would be an Before tool desire and displayRaw == 1 After tool desire
        /// </summary>
        public virtual int WantArea(ModeDescriptorElement modeElement)
        {
            int index = -1;
            return index;
        }

        protected void CreateToolContext(IPreviewTool tool, ref PreviewToolContext toolContext)
        {
            if (tool == null)
            {
                return;
            }

            // Create a new context
            PreviewToolContext oldToolContext = toolContext;
            PreviewToolContext newToolContext = null;

            // Check if current tool is on display. If not, deactivate the toolFilter
            if (Tool == null)
            {
                // With no override tool active, every area's tool filter is turned off.
                foreach (DisplayArea area in displayAreasList)
                {
                    area.UseToolFilter = false;
                }
            }

            foreach (DisplayArea area in displayAreasList)
            {
                // Only the first area active for the tool's mode element gets a context.
                if (tool.IsAreaActiveForModeElement(area.ModeDescriptorElement, area.MultiAreaMode))
                {
                    // Check if current tool is on display. If not, deactivate the toolFilter
                    if (Tool == null)
                    {
                        area.UseToolFilter = false;
                    }

                    newToolContext = tool.CreateContext(area);
                    break;
                }
            }

            // Destroy the old context if any and set a new one
            if (oldToolContext != null && oldToolContext != newToolContext)
            {
                oldToolContext.Dispose();
                toolContext = newToolContext;
            }

            if (newToolContext != null)
            {
                toolContext = newToolContext;
            }
        }

        protected void DestroyImage()
        {
            DisposeDisplayAreas();
        }

        /// <summary>
        /// Disposes the display areas.
        /// </summary>
        protected void DisposeDisplayAreas()
        {
            displayAreasList.Clear();
        }

        /// <summary>
        /// Handle mouses down event for the display base.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arg</param>
        protected virtual new void GpuDisplayBaseMouseDown(object sender, MouseEventArgs e)
        {
            // Filters
            if (selectionManager.PrimarySelectedItem == null || !selectionManager.PrimarySelectedItem.CanProcess)
            {
                return;
            }

            // Reset before the checks below, so a press outside every area leaves null for
            // MouseUp.
            hitAreaMouseDown = null;

            // Cache the position
            WinWPF::Point mouse = new WinWPF::Point(e.X, e.Y);

            // Try to hit any notes
            object hitNoted = HitTestPriority(mouse);
            if (hitNoted != null)
            {
                return;
            }

            // Find area being hit
            DisplayArea hitArea = HitTestArea(mouse);
            hitAreaMouseDown = hitArea;
            if (hitArea == null)
            {
                return;
            }

            // Activates a gesture tool whose keys were held before this control got keyboard
            // focus.
            ForceOverrideTool();

            // Check if we have an active tool and is this tool concerned by this viewer type?
            if (ToolCheck(out var tool, out var toolContext) && tool.IsAreaActiveForModeElement(hitArea.ModeDescriptorElement, hitArea.MultiAreaMode))
            {
                capturedTool = tool;
                contextCaptured = toolContext;

                // Short-circuits: MouseDown is not called when DownContext refuses. Either refusal
                // releases the tool so it gets no moves.
                if (capturedTool.DownContext(contextCaptured, mouse, hitArea, e.Button) == false ||
                    capturedTool.MouseDown(mouse, hitArea, contextCaptured, this) == false)
                {
                    capturedTool = null;
                    contextCaptured = null;
                }
                else
                {
                    Capture = true;
                }
            }

            Cursor = GetToolCursor();
        }

        /// <summary>
        /// Handle mouses move event for the display base.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arg</param>
        protected virtual new void GpuDisplayBaseMouseMove(object sender, MouseEventArgs e)
        {
            // using the same point for all points
            MainWindow.MainWin.CallExternMouseMove(e);

            // Filters
            if (selectionManager.PrimarySelectedItem == null || !selectionManager.PrimarySelectedItem.CanProcess)
            {
                return;
            }

            // Cache the position
            WinWPF::Point mouse = new WinWPF::Point(e.X, e.Y);

            // Find area being hit
            DisplayArea hitArea = HitTestArea(mouse);
            // Reported only over an area, with area-relative coordinates. An area at (200, 50) and
            // a mouse at (250, 80) gives (50, 30).
            if (MoveAreaEvent != null)
            {
                if (hitArea != null)
                {
                    WinWPF::Point newMouse = new WinWPF::Point(mouse.X - hitArea.DisplayRect.Left,
                        mouse.Y - hitArea.DisplayRect.Top);

                    MoveAreaEvent(hitArea, newMouse);
                }
            }

            if (capturedTool != null && contextCaptured != null)
            {
                // Update captured point
                contextCaptured.PtCurrent = mouse;

                // The captured tool receives moves even outside every area, with hitArea null.
                if (capturedTool.MouseMove(mouse, hitArea, contextCaptured, this))
                {
                    return;
                }
            }

            Cursor = GetToolCursor();
        }

        /// <summary>
        /// Handle mouses up event for the display base.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arg</param>
        protected virtual new void GpuDisplayBaseMouseUp(object sender, MouseEventArgs e)
        {
            // Filters
            if (selectionManager.PrimarySelectedItem == null || !selectionManager.PrimarySelectedItem.CanProcess)
            {
                return;
            }

            // stop capturing but guard against reentry as we need to have capturedTool non null.
            bool reentryEnclosing = captureReentry;
            captureReentry = true;
            if (Capture)
            {
                Capture = false;
            }
            captureReentry = reentryEnclosing;

            // Cache the position
            WinWPF::Point mouse = new WinWPF::Point(e.X, e.Y);

            if (contextCaptured != null)
            {
                // Update captured point & button if required
                contextCaptured.PtCurrent = mouse;
                contextCaptured.MouseButton = e.Button;

                if (capturedTool != null)
                {
                    // Uses the area hit at mouse down, not the one under the release point, so a
                    // drag that ends outside its area still reaches the same area.
                    capturedTool.MouseUp(mouse, hitAreaMouseDown, contextCaptured, this);
                }
            }

            IPreviewTool releasedTool = capturedTool;
            cursorTool = null;
            capturedTool = null;

            // We always free the capture here, regardless of whether a tool caught it or not.
            if (releasedTool == overrideTool && !IsToolGestureActive(overrideTool))
            {
                if (overrideTool != null)
                {
                    overrideTool.IsActive = false;
                }

                Cursor = null;
            }

            Cursor = GetToolCursor();
        }

        protected void GpuDisplayBaseOnClick(object sender, MouseEventArgs e)
        {
            GpuDisplayBaseMouseClickHandler(sender, e, false);
        }

        protected void GpuDisplayBaseOnDoubleClick(object sender, MouseEventArgs e)
        {
            GpuDisplayBaseMouseClickHandler(sender, e, true);
        }

        protected void GpuDisplayBaseMouseClickHandler(object sender, MouseEventArgs e, bool isDoubleClick)
        {
            // Filters
            if (selectionManager.PrimarySelectedItem == null ||
                !selectionManager.PrimarySelectedItem.CanProcess ||
                e.Button != MouseButtons.Left)
            {
                // Perhaps the click is still of interest to the UI - throw it back in.
                ((MainWindow)WinWPF::Application.Current.MainWindow).CallExternMouseDown(
                    new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left));
                return;
            }

            // Cache the position
            WinWPF::Point mouse = new WinWPF::Point(e.X, e.Y);

            // Try to hit any notes
            object hitNoted = HitTestPriority(mouse);
            if (hitNoted != null)
            {
                return;
            }

            // Find area being hit
            DisplayArea hitArea = HitTestArea(mouse);
            if (hitArea == null)
            {
                return;
            }

            ForceOverrideTool();

            // Check if we have an active tool
            if (ToolCheck(out var tool, out var toolContext) && tool.IsAreaActiveForModeElement(hitArea.ModeDescriptorElement, hitArea.MultiAreaMode))
            {
                capturedTool = tool;
                contextCaptured = toolContext;
				
                // A click or double click is kept captured only when the tool reports it handled.
                bool caught = isDoubleClick ? 
                    capturedTool.MouseDoubleClick(contextCaptured, mouse, hitArea, e.Button) : 
                    capturedTool.MouseClick(contextCaptured, mouse, hitArea, e.Button);
					
				if (caught)
                {
                    Capture = true;
                }
                else
                {
                    capturedTool = null;
                    contextCaptured = null;
                }
            }
        }

        /// <summary>
        /// Returns the cursor for the current tool
        /// </summary>
        protected System.Windows.Forms.Cursor GetToolCursor()
        {
            // Filters
            if (selectionManager.PrimarySelectedItem == null || !selectionManager.PrimarySelectedItem.CanProcess)
            {
                return Cursors.Default;
            }

            // Read mouse from screen to catch note dragging
            var screenBasedMouse = Cursor.Position;
            // Read from the screen instead of an event, so this works from key handlers and from
            // the Cursor getter.
            var windowBasedMouse = PointToClient(screenBasedMouse);
            WinWPF::Point mouse = new WinWPF::Point(windowBasedMouse.X, windowBasedMouse.Y);

            // Get note hit to finalize tooltip
            object hitNoted = HitTestPriority(mouse);
            if (hitNoted == null)
            {
                // Area always hit
                DisplayArea hitArea = HitTestArea(mouse);
                if (hitArea != null)
                {
                    // By passing null here, ensures context exists etc
                    if (cursorTool != null)
                    {
                        // A matched gesture's cursor takes precedence over the active tool, even
                        // before that tool is activated.
                        return cursorTool.GetCursor(this, hitArea, mouse, null);
                    }

                    // Check if we have an active tool
                    if (ToolCheck(out var tool, out var toolContext) && tool.IsAreaActiveForModeElement(hitArea.ModeDescriptorElement, hitArea.MultiAreaMode))
                    {
                        // Side effect: the active context's AreaDown is updated on every cursor
                        // query.
                        toolContext.AreaDown = hitArea;

                        // Return cursor
                        return tool.GetCursor(this, hitArea, mouse, toolContext);
                    }
                }
            }

            // Null makes the Cursor getter fall back to base.Cursor.
            return null;
        }

        protected object HitTestPriority(WinWPF::Point point)
        {
            return null;
        }

        protected bool IsHierarchieVisible()
        {
            // Walks the logical parent chain and stops at the first parent that is not a
            // FrameworkElement. Any hidden or collapsed ancestor makes keys ignored.
            for (WinWPF::FrameworkElement fe = Host; fe != null; fe = fe.Parent as WinWPF::FrameworkElement)
            {
                if (fe.Visibility != WinWPF::Visibility.Visible)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void OnGpuRender()
        {
            try
            {
                // Returns before Clear, so nothing is drawn for this frame.
                if (blockRendering)
                    return;

                SolidColorBrush backgroundColor = Host.GetValue(global::System.Windows.Controls.Panel.BackgroundProperty) as SolidColorBrush;
                if (backgroundColor == null)
                {
                    // Thrown inside the try, so a host without a solid background only logs a
                    // warning and drops every frame.
                    throw new InvalidOperationException("GpuViewer's host must have a SolidColorBrush defined as background");
                }

                GpuConnection.Clear(backgroundColor.Color);

                // Flag to paint void message over texture if any is error or void
                bool voidFlag = false;

                // Draw all areas
                foreach (var area in displayAreasList)
                {
                    // Build flags
                    RenderFlags flags = new RenderFlags()
                    {
                        IsCaptured = capturedTool != null && contextCaptured != null && capturedTool.IsAreaActiveForModeElement(area.ModeDescriptorElement, area.MultiAreaMode),
                        IsOverride = overrideTool != null && contextOverrideTool != null && overrideTool.IsAreaActiveForModeElement(area.ModeDescriptorElement, area.MultiAreaMode),
                        IsCurrent = currentTool != null && contextTool != null && currentTool.IsAreaActiveForModeElement(area.ModeDescriptorElement, area.MultiAreaMode),
                        Caught = false,
                        PostRenderToolOverrideBefore = false,
                        PostRenderToolCurrentBefore = false
                    };

                    // Pre-render any captured tool
                    if (flags.IsCaptured == true && flags.Caught == false)
                    {
                        // A tool that returns true here has drawn this area itself. Lower-priority
                        // tools then skip their pre-render, and the area's own RenderInContext is
                        // skipped. The priority is captured, then override, then current tool.
                        flags.Caught = capturedTool.PreRenderAreaInContext(backgroundColor.Color, area, contextCaptured, GpuConnection, this);
                        // Read right after pre-render. True means the tool's post-render runs
                        // before the area's post-render and can replace it. False means the tool's
                        // post-render runs last, after the area's, whatever Caught says.
                        flags.PostRenderToolCapturedBefore = capturedTool.PostRenderBefore();
                    }

                    // Pre-render any override tool
                    if (flags.IsOverride == true && flags.Caught == false)
                    {
                        flags.Caught = overrideTool.PreRenderAreaInContext(backgroundColor.Color, area, contextOverrideTool, GpuConnection, this);
                        flags.PostRenderToolOverrideBefore = overrideTool.PostRenderBefore();
                    }

                    // Pre-render any other tools
                    if (flags.IsCurrent == true && flags.Caught == false)
                    {
                        flags.Caught = currentTool.PreRenderAreaInContext(backgroundColor.Color, area, contextTool, GpuConnection, this);
                        flags.PostRenderToolCurrentBefore = currentTool.PostRenderBefore();
                    }

                    // If the display area render operation isn't already caught
                    if (!flags.Caught)
                    {
                        area.RenderInContext(backgroundColor.Color, GpuConnection);

                        // Check void state
                        if (area.IsVoid)
                        {
                            voidFlag = true;
                        }
                    }

                    // render the post-render tool elements
                    flags.Caught = false;

                    // Captured tool gets priority
                    if (flags.IsCaptured == true && flags.Caught == false && flags.PostRenderToolCapturedBefore)
                    {
                        // Caught was reset above, so this second pass uses the same priority
                        // again. A tool that returns true suppresses lower-priority "before"
                        // post-renders and the area's own PostRenderInContext.
                        flags.Caught = capturedTool.PostRenderAreaInContext(backgroundColor.Color, area, contextCaptured, GpuConnection, this);
                    }

                    // Post-render any override tool
                    if (flags.IsOverride == true && flags.Caught == false && flags.PostRenderToolOverrideBefore)
                    {
                        flags.Caught = overrideTool.PostRenderAreaInContext(backgroundColor.Color, area, contextOverrideTool, GpuConnection, this);
                    }

                    // Post-render any other tools
                    if (flags.IsCurrent == true && flags.Caught == false && flags.PostRenderToolCurrentBefore)
                    {
                        flags.Caught = currentTool.PostRenderAreaInContext(backgroundColor.Color, area, contextTool, GpuConnection, this);
                    }

                    if (!flags.Caught)
                    {
                        area.PostRenderInContext(backgroundColor.Color, GpuConnection);
                    }

                    // These "after" post-renders always run for an active tool, so tool overlays
                    // are drawn on top of the area's post-render.
                    if (flags.IsCaptured == true && flags.PostRenderToolCapturedBefore == false)
                    {
                        capturedTool.PostRenderAreaInContext(backgroundColor.Color, area, contextCaptured, GpuConnection, this);
                    }

                    if (flags.IsOverride == true && flags.PostRenderToolOverrideBefore == false)
                    {
                        overrideTool.PostRenderAreaInContext(backgroundColor.Color, area, contextOverrideTool, GpuConnection, this);
                    }

                    if (flags.IsCurrent == true && flags.PostRenderToolCurrentBefore == false)
                    {
                        // Don't render the current tool if it is the captured tool because post render after is already done before
                        if (capturedTool != currentTool)
                        {
                            currentTool.PostRenderAreaInContext(backgroundColor.Color, area, contextTool, GpuConnection, this);
                        }
                    }

                    // Update void state
                    if (area.IsError)
                    {
                        // An area in error clears the void state gathered from earlier areas, but
                        // later void areas can set it again. The order therefore matters: [void,
                        // error] paints no message, while [error, void] does.
                        voidFlag = false;
                    }
                    else
                    {
                        voidFlag |= area.IsVoid;
                    }
                }

                // Painted once, over all areas and before the busy indicator, so the spinner stays
                // on top of the message.
                if (voidFlag)
                {
                    PaintVoid();
                }

                RenderBusy(GpuConnection);
            }
            catch (Exception ex)
            {
                // To prevent this kind of gui freez which could freez the app for some undefined reason
                Log.Helper.OpticsPro().Warn(
                    ex,
                    "Unable to draw");

                // Every failed frame blocks the rendering thread for 250 ms. This bounds how often
                // a persistent failure is retried and logged. The busy indicator is not drawn for
                // that frame.
                System.Threading.Thread.Sleep(250);
            }
        }

        protected override void OnGpuStop()
        {
            DestroyImage();
        }

        /// <summary>
        /// Treat a forced capture loss as a mouse up event
        /// </summary>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            // A capture loss not caused by MouseUp itself becomes a mouse up at the current
            // pointer position, so a captured tool always ends its drag.
            if (captureReentry == false)
            {
                // for now, let assume the userr only use the left button to drag
                var screenBasedMouse = Cursor.Position;
                var windowBasedMouse = PointToClient(screenBasedMouse);
                MouseEventArgs mouseArg = new MouseEventArgs(MouseButtons.Left, 0, windowBasedMouse.X, windowBasedMouse.Y, 0);
                GpuDisplayBaseMouseUp(this, mouseArg);
            }

            base.OnMouseCaptureChanged(e);
        }

        protected bool IsToolGestureActive(IPreviewTool previewTool)
        {
            if (previewTool != null)
            {
                // Single throws unless the tool is registered under exactly one gesture, so a tool
                // must not be added twice.
                var keyGesture = overrideToolsDictionary.Single(pair => pair.Value == previewTool).Key;
                // HasFlag accepts extra held modifiers: a Ctrl gesture still matches Ctrl+Shift,
                // and a gesture with no modifiers matches any.
                if (Keyboard.IsKeyDown(keyGesture.Key) && Keyboard.Modifiers.HasFlag(keyGesture.Modifiers))
                {
                    return true;
                }
            }

            return false;
        }
        protected IPreviewTool OverrideMatchesEvent(KeyEventArgs e)
        {
            // Has a side effect. It stores the match in cursorTool, so GetToolCursor shows that
            // tool's cursor while the key is held. Key up and mouse up clear it. When several
            // gestures match, the first in enumeration order wins.
            cursorTool = overrideToolsDictionary.FirstOrDefault(pair =>
                e.Key == pair.Key.Key && Keyboard.Modifiers.HasFlag(pair.Key.Modifiers)).Value;

            return cursorTool;
        }
        protected void PaintVoid()
        {
            if (xamlVoidMessage == null)
            {
                return;
            }

            WinWPF::Rect rc = new WinWPF::Rect(ClientRectangle.Left, ClientRectangle.Top,
                ClientRectangle.Width, ClientRectangle.Height);
            // The returned texture is kept for reuse by the next frame.
            voidTexture = DisplayArea.PaintMessage(GpuConnection, rc, xamlVoidMessage, voidTexture);
        }
        protected void RenderBusy(Connection gpuConnection)
        {
            // Read once, so the whole frame uses one value even if Busy changes on another thread
            // meanwhile.
            BusyState busyStateLocal = busyState;
            if (busyStateLocal == BusyState.Idle)
            {
                return;
            }

            TextureHelper.CreateTextureIfRequired(ref busyTexture, () =>
            {
                BitmapImage loaderImage = new BitmapImage(new Uri(@"pack://application:,,,/UI/Resources/loader_image_128.png"));
                // The texture is half the image's Width and Height, so a 128-wide image gives a
                // 64-wide sprite.
                busyTexture = new Texture((int)loaderImage.Width / 2, (int)loaderImage.Height / 2, loaderImage);
            });

            // Paint busy indicator.
            // The 'mod 360' doesn't guarantee smooth rotation so we quantify into 9 segments of 40 degrees.
            float ms = DateTime.Now.Millisecond;
            // Quantised to 40-degree steps, so only 0, 40, ..., 320 occur. At 500 ms, 180 / 40 =
            // 4.5 truncates to 4, giving 160 degrees. At 999 ms, 359.6 / 40 truncates to 8, giving
            // 320 degrees. The angle follows the wall clock, not the frame count.
            float angle = (int)((ms / 1000 * 360) / 40) * 40;
            Vector2D position = new Vector2D(-(busyTexture.Width / 2f), -(busyTexture.Height / 2f));
            Transform2D translation = new Transform2D(position);
            Rotation2D rotation = new Rotation2D(Rotation2D.Deg2Rad(angle));
            Transform2D rotationTransform = new Transform2D(rotation);
            Vector2D invertPosition = new Vector2D(busyTexture.Width / 2f, busyTexture.Height / 2f);
            Transform2D invertTranslate = new Transform2D(invertPosition);
            // Bottom-right corner with a 10-pixel margin. In a 1000 x 800 client area with a
            // 64-pixel texture, the top-left lands at (926, 726).
            Vector2D locationAfterTransform = new Vector2D(ClientRectangle.Right - busyTexture.Width - 10, ClientRectangle.Bottom - busyTexture.Height - 10);
            Transform2D locationTransform = new Transform2D(locationAfterTransform);
            // Moves the texture centre to the origin, rotates about it, moves it back, then places
            // it. The spinner therefore turns in place instead of swinging around its corner.
            Transform2D transform = translation.Transform(rotationTransform).Transform(invertTranslate).Transform(locationTransform);

            gpuConnection.DrawSprite(busyTexture, transform);
        }
        /// <summary>
        /// Priority is captured, then override, then current tool, chosen by the first non-null
        /// tool only. A captured or override tool whose context is null makes this return false. It
        /// does not fall through to a lower-priority tool.
        /// </summary>
        protected bool ToolCheck(out IPreviewTool tool, out PreviewToolContext toolContext)
        {
            // Check if we have an active tool
            if (capturedTool != null)
            {
                if (contextCaptured != null)
                {
                    tool = capturedTool;
                    toolContext = contextCaptured;
                    return true;
                }
            }
            else if (overrideTool != null)
            {
                if (contextOverrideTool != null)
                {
                    tool = overrideTool;
                    toolContext = contextOverrideTool;
                    return true;
                }
            }
            else if (currentTool != null)
            {
                if (contextTool != null)
                {
                    tool = currentTool;
                    toolContext = contextTool;
                    return true;
                }
            }

            tool = null;
            toolContext = null;
            return false;
        }

        /// <summary>
        /// Every tick the display is redrawn
        /// </summary>
        private void OnTimerEvent(object data)
        {
            // Execute a paint using Render priority.
            WinWPF::Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(Invalidate));

            // Customize the number of Busy ticks before we consider
            // the processor idle. The goal is to pause a
            // little bit in the spinner if the core feature is done...
            lock (busyTimerLock)
            {
                // Notice that we can't kill the timer from within itself, so we
                //se a semaphore locked by the lock( busyTimerLock )
                if (requestBusyTimerStop)
                {
                    // Re-enters busyTimerLock from the same thread, which Monitor locks allow.
                    StopBusyClock();
                }

                // Stopping takes two ticks. The first tick that sees Idle only sets the request;
                // the next one stops. With a 100 ms interval, up to about 200 ms of extra repaints
                // follow Idle, which also draws the frame that clears the spinner.
                if (Busy == BusyState.Idle)
                {
                    requestBusyTimerStop = true;
                }
            }
        }

        private void ForceOverrideTool()
        {
            // Same matching rules as OverrideMatchesEvent, but read from the live keyboard state
            // instead of a key event.
            var pair = overrideToolsDictionary.FirstOrDefault(p =>
                Keyboard.IsKeyDown(p.Key.Key) && Keyboard.Modifiers.HasFlag(p.Key.Modifiers));
            var localOverrideTool = pair.Value;

            if (localOverrideTool != null && localOverrideTool != Tool)
            {
                localOverrideTool.IsActive = true;
            }
        }
        private void OnToolIsActiveChanged(IPreviewTool tool)
        {
            // Deactivates the previous override tool first, so at most one is active. A tool
            // reported as inactive leaves Tool null.
            if (Tool != null)
            {
                Tool.IsActive = false;
            }

            Tool = tool.IsActive ? tool : null;
        }
        private void RegisterPreviewToolEvents(IPreviewTool tool)
        {
            tool.IsActiveChanged += OnToolIsActiveChanged;
        }

        private void UnregisterPreviewToolEvents(IPreviewTool tool)
        {
            tool.IsActiveChanged -= OnToolIsActiveChanged;
        }
        private void RegisterDisplayAreaEvents()
        {
            displayAreasList.ForEach(area =>
                area.BlinkAsShotChanged += OnAreaBlinkAsShotChanged);
        }
        private void UnregisterDisplayAreaEvents()
        {
            displayAreasList.ForEach(area =>
                area.BlinkAsShotChanged -= OnAreaBlinkAsShotChanged);
        }
        private void OnAreaBlinkAsShotChanged(bool blinkAsShot)
        {
            RaiseBlinkAsShotChanged(blinkAsShot);
        }

        private void RaiseBlinkAsShotChanged(bool isAsShot)
        {
            BlinkAreaAsShotChanged?.Invoke(isAsShot);
        }

        #endregion
    }
}
