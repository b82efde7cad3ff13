// Written for the build: GpuFrameBase and IGpuFrameBase are named by the frames (FineTuneFrame,
// ImportTabFrame), the palettes, the tool bar and the current-frame controller, and defined nowhere.
// Only the members those callers use, with the behaviour their code and comments show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.UI.FineTune.StdModes;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.DefaultTool;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.ViewportTool;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.ZoomTool;
using PelveNex.Extensibility;
using PelveNex.UI;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.Viewing;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.UI.ZoomManager;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Tools;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
    /// <summary>
    /// What the current-frame controller, the main tool bar and the commands see of a preview frame.
    /// </summary>
    public interface IGpuFrameBase : PelveNex.UI.Interfaces.IPreviewToolTarget
    {
        /// <summary>Raised once ExternalInit has built the viewer container.</summary>
        event Action Initialized;

        event EventHandler<ModeChangedEventArgs> ModeChangedEvent;

        GpuViewerContainer ViewerContainer { get; }

        ViewerContext ViewerContext { get; }

        ZoomManager ZoomManager { get; }

        void ChangePreviewMode(PreviewMode mode);

        void SetReferenceFile(IDopItem item, bool withCrop);
    }

    /// <summary>
    /// A preview frame: dock sites on its four sides around the GPU viewer, the display areas of the
    /// current preview mode, and the tool target the viewer and the tool commands work on.
    /// </summary>
    public abstract class GpuFrameBase : UserControl, IGpuFrameBase, PelveNex.UI.Viewing.Tools.IPreviewToolTarget
    {
        private readonly Dictionary<Dock, DockSiteViewer> dockSites = new Dictionary<Dock, DockSiteViewer>();
        private PreviewMode currentMode;
        private Action initialized;

        /// <summary>
        /// A frame with a viewer context of its own, built from the services as the main window
        /// builds the import tab's.
        /// </summary>
        protected GpuFrameBase(ApplicationNavigationTab tab)
            : this(tab, CreateViewerContext())
        {
        }

        protected GpuFrameBase(ApplicationNavigationTab tab, ViewerContext viewerContext)
        {
            Tab = tab;
            ViewerContext = viewerContext;
            ZoomManager = new ZoomManager();
            ContainerFrame = new DockPanel { LastChildFill = true };
            Content = ContainerFrame;

            // PreviewMode.Execute sends its mode to the target through this routed command.
            CommandBindings.Add(new CommandBinding(PreviewMode.ChangePreviewModeRoutedCommand, (sender, e) => ChangePreviewMode(e.Parameter as PreviewMode)));

            // The tool controller, the tool selectors and the viewer hand a tool to the viewer
            // through ChangeToolCommand; the tool bar and the keys send the current tool and its
            // context (PreviewToolCommandParameters) to the tool's own methods.
            CommandBindings.Add(new CommandBinding(PreviewTool.ChangeToolCommand, (sender, e) => ChangeTool(e.Parameter as IPreviewTool)));
            BindToolCommand(PreviewTool.PreviewChangesCommand, (t, c, v) => t.PreviewChanges(c, v), (t, c) => t.CanPreviewChanges(c));
            BindToolCommand(PreviewTool.RevertChangesCommand, (t, c, v) => t.RevertChanges(c, v), (t, c) => t.CanRevertChanges(c));
            BindToolCommand(PreviewTool.CloseToolCommand, (t, c, v) => t.CloseTool(c, v), (t, c) => t.CanCloseTool(c));
            BindToolCommand(PreviewTool.ApplyToolCommand, (t, c, v) => t.ApplyTool(c, v), (t, c) => t.CanApplyTool(c));

            // Pan and zoom requests of the default, viewport and zoom tools, the wheel, the
            // navigation palette and the zoom controls move the zoom manager; any change redraws
            // and, once the change is over (sizing changes it in steps), asks for the previews at
            // the new scale and region.
            AddHandler(DefaultTool.ChangeViewportEvent, new DefaultTool.ChangeViewportEventHandler(OnChangeZoomViewport));
            AddHandler(DefaultTool.ChangeZoomEvent, new DefaultTool.ZoomViewportRoutedEventHandler(OnChangeZoomViewport));
            AddHandler(ViewportTool.ChangeViewportEvent, new ViewportTool.ChangeViewportEventHandler(OnChangeZoomViewport));
            AddHandler(ZoomTool.ChangeZoomEvent, new ZoomTool.ZoomViewPortRoutedEventHandler(OnChangeZoomViewport));
            ZoomManager.Changed += manager => { RefreshViewer(); Dispatcher.BeginInvoke(new Action(RequestPreviewScales)); };

            // The zoom manager is sized when the viewer's areas are arranged and when the shown
            // preview's size is known; the navigation palette follows the shown item.
            ContainerRearranged += (sender, e) => SizeZoomManager();
            if (viewerContext != null)
            {
                viewerContext.CorrectedItem.PreviewSizeChanged += (oldSize, newSize) => Dispatcher.BeginInvoke(new Action(SizeZoomManager));
                viewerContext.CorrectedItem.PreviewItemChanged += (oldItem, newItem) => DisplayedItemChanged();
            }
        }

        private void BindToolCommand(RoutedCommand command, Func<IPreviewTool, PreviewToolContext, GpuViewer, bool> execute, Func<IPreviewTool, PreviewToolContext, bool> canExecute)
        {
            CommandBindings.Add(new CommandBinding(command,
                (sender, e) => execute(((PreviewToolCommandParameters)e.Parameter).Tool, ((PreviewToolCommandParameters)e.Parameter).Context, ViewerContainer.Control),
                (sender, e) =>
                {
                    PreviewToolCommandParameters parameters = e.Parameter as PreviewToolCommandParameters;
                    e.CanExecute = parameters != null && parameters.Tool != null && ViewerContainer != null && canExecute(parameters.Tool, parameters.Context);
                }));
        }

        private static ViewerContext CreateViewerContext()
        {
            var locator = PelveNex.Extensibility.Services.Helper.ServiceLocator();
            return new ViewerContext(locator.GetService<PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionSettingsService>(),
                                     locator.GetService<LandeZa.OpticsPro.Interfaces.Thumbnail.IThumbnailService>(),
                                     locator.GetModule<LandeZa.OpticsPro.Modules.ICurrentFrameController>());
        }

        #region Events

        event Action IGpuFrameBase.Initialized
        {
            add { initialized += value; }
            remove { initialized -= value; }
        }

        public event EventHandler<ModeChangedEventArgs> ModeChangedEvent;

        /// <summary>
        /// The viewer container's RearrangedEvent, raised after each arrange of the display areas.
        /// </summary>
        public event RearrangeRoutedEventHandler ContainerRearranged
        {
            add { AddHandler(GpuViewerContainer.RearrangedEvent, value); }
            remove { RemoveHandler(GpuViewerContainer.RearrangedEvent, value); }
        }

        #endregion

        #region Properties

        public ApplicationNavigationTab Tab { get; private set; }

        /// <summary>
        /// The frame's layout: the dock sites (top, bottom, left, right), then the viewer container,
        /// which fills the rest.
        /// </summary>
        public DockPanel ContainerFrame { get; private set; }

        public GpuViewerContainer ViewerContainer { get; private set; }

        public ViewerContext ViewerContext { get; protected set; }

        public ZoomManager ZoomManager { get; private set; }

        public IEnumerable<DockSiteViewer> DocksArray
        {
            get { return dockSites.Values; }
        }

        public PreviewMode CurrentMode
        {
            get { return currentMode; }
        }

        public PreviewToolContext CurrentContext
        {
            get { return ViewerContainer == null || ViewerContainer.Control == null ? null : ViewerContainer.Control.GetCurrentContext(); }
        }

        public IPreviewTool CurrentPreviewTool
        {
            get { return ViewerContainer == null || ViewerContainer.Control == null ? null : ViewerContainer.Control.GetCurrentTool(); }
        }

        public PreviewTool CurrentTool
        {
            get { return CurrentPreviewTool as PreviewTool; }
        }

        /// <summary>
        /// The selectors of the frame's own tools (zoom, pan, neutral view), which have no selector
        /// of their own in a palette; filled by BuildPreviewToolSelectors.
        /// </summary>
        public List<PreviewToolSelector> NonStandardTools { get; private set; }

        #endregion

        #region Methods

        public void BuildPreviewToolSelectors()
        {
            if (NonStandardTools != null)
            {
                return;
            }

            NonStandardTools = new List<PreviewToolSelector>
            {
                new NoControlToolSelector(new UI.Modes_n_Tools.StdTools.ZoomTool.ZoomTool()),
                new NoControlToolSelector(new UI.Modes_n_Tools.StdTools.ViewportTool.ViewportTool()),
                new NoControlToolSelector(new UI.Modes_n_Tools.StdTools.NeutralTool.NeutralTool())
            };
        }

        /// <summary>
        /// Builds the dock sites and the viewer container. Called once, after construction, by the
        /// owner of the frame.
        /// </summary>
        protected void ExternalInit(string stringId)
        {
            foreach (Dock dock in new[] { Dock.Top, Dock.Bottom, Dock.Left, Dock.Right })
            {
                DockSiteViewer site = new DockSiteViewer();
                DockPanel.SetDock(site, dock);
                dockSites[dock] = site;
                ContainerFrame.Children.Add(site);
            }

            ViewerContainer = new GpuViewerContainer(this, stringId);
            ViewerContainer.Control = new GpuViewer(ViewerContainer, this);
            ContainerFrame.Children.Add(ViewerContainer);

            // The tool bar's "before" button activates the before tool, which acts as the viewer's
            // override tool; held over the viewer, F8 does the same (the code names no key of its
            // own, and an override tool needs one). The frame starts in the single corrected view.
            ViewerContainer.Control.AddOverrideTool(Key.F8, ModifierKeys.None, StandardTools.ToolBefore);
            ChangePreviewMode(StandardModes.ModeAfter);

            // Keys over the frame reach the viewer: the tools' keys (Backspace reverts) and the
            // override tools' gestures.
            PreviewKeyDown += (sender, e) => ViewerContainer.Control?.GpuDisplayBasePreviewKeyDown(e);
            KeyDown += (sender, e) => ViewerContainer.Control?.GpuDisplayBaseKeyDown(e);
            PreviewKeyUp += (sender, e) => ViewerContainer.Control?.GpuDisplayBasePreviewKeyUp(e);

            // Wheel messages the main window receives over the viewer zoom it.
            PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IMainWindowService>().ExternMouseWheel += (args, e) => e.Handled = e.Handled || ViewerContainer.OnMainWinMouseWheel(args);

            if (initialized != null)
            {
                initialized();
            }
        }

        public DockSiteViewer FindDockSite(Dock dock)
        {
            DockSiteViewer site;
            return dockSites.TryGetValue(dock, out site) ? site : null;
        }

        public virtual void AdjustDockViewerVisibility()
        {
        }

        /// <summary>
        /// Builds the display areas of the mode and hands them to the viewer.
        /// </summary>
        public void ChangePreviewMode(PreviewMode mode)
        {
            if (mode == null || ReferenceEquals(mode, currentMode))
            {
                return;
            }

            currentMode = mode;
            List<DisplayArea> areas = TranslateModeDescriptor(mode.ModeDescription);

            if (ViewerContainer != null && ViewerContainer.Control != null && areas != null)
            {
                ViewerContainer.ChangingMode = true;
                ViewerContainer.Control.DisplayAreasList = areas;
                ViewerContainer.InvalidateMeasure();

                // The tool gets a context on the new areas; with none, the default tool (pan,
                // fit, middle-click before) has the mouse.
                ViewerContainer.Control.SetCurrentTool(ViewerContainer.Control.GetCurrentTool() ?? StandardTools.DefaultTool, null, true);
            }

            if (ModeChangedEvent != null)
            {
                ModeChangedEvent(this, new ModeChangedEventArgs(areas));
            }
        }

        /// <summary>
        /// Makes the tool the viewer's current tool, in the tool's mode when the current one doesn't
        /// suit it. A null tool, or the current tool again, closes it: the default tool takes the
        /// mouse back.
        /// </summary>
        private void ChangeTool(IPreviewTool tool)
        {
            GpuViewer viewer = ViewerContainer == null ? null : ViewerContainer.Control;
            if (viewer == null)
            {
                return;
            }

            if (tool == null || (tool == viewer.GetCurrentTool() && tool != StandardTools.DefaultTool))
            {
                if (tool != null)
                {
                    tool.IsActive = false;
                }

                tool = StandardTools.DefaultTool;
            }
            else
            {
                if (tool.RequiredMode != null && !tool.IsModeCompatible(currentMode))
                {
                    ChangePreviewMode(tool.RequiredMode);
                }

                // The tool controller hears it (tool bar, other tools closed).
                tool.IsActive = true;
            }

            viewer.SetCurrentTool(tool, null, true);

            // The Essential tools bar's selectors show the viewer's new tool.
            foreach (PreviewToolSelector selector in PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<IPreviewToolSelector>().OfType<PreviewToolSelector>())
            {
                selector.ChangedTool(tool as PreviewTool, this);
            }
        }

        private void OnChangeZoomViewport(object sender, ZoomViewportRoutedEventArgs e)
        {
            e.Handled = e.ApplyTo(ZoomManager);
        }

        /// <summary>
        /// The first area's rectangle is the viewport and its item's preview the image; a fitted
        /// view fits again.
        /// </summary>
        private void SizeZoomManager()
        {
            DisplayArea area = ViewerContainer == null || ViewerContainer.Control == null ? null : ViewerContainer.Control.DisplayAreasList.FirstOrDefault();
            Size size;
            ImageRotation rotation;
            if (area == null || !area.GetReferenceSizeAndRotation(out size, out rotation))
            {
                return;
            }

            ZoomManager.SetViewportSize(area.DisplayRect.Size);
            ZoomManager.SetImageSize(size, RotationHelper.Instance.ConvertRotationToDegrees(rotation));
            if (ZoomManager.IsFit)
            {
                ZoomManager.FitToScreen(true);
            }

            // A new item or mode of the same size changes nothing in the zoom manager.
            RequestPreviewScales();
        }

        /// <summary>
        /// Once the zoom manager is sized, asks the viewer context for the preview each area shows
        /// (corrected, or reference where the mode shows it) at the zoom's processing scale, over
        /// the viewport's region of that preview, then starts processing. A hidden frame asks
        /// nothing (the previews are shared with the shown one) until it is shown again.
        /// </summary>
        private void RequestPreviewScales()
        {
            if (ViewerContext == null || ViewerContainer == null || ViewerContainer.Control == null || !IsVisible || !ZoomManager.IsImageValid() || !ZoomManager.IsViewportValid())
            {
                return;
            }

            foreach (DisplayArea area in ViewerContainer.Control.DisplayAreasList)
            {
                Size size;
                ImageRotation rotation;
                area.GetReferenceSizeAndRotation(out size, out rotation);
                Rect region = ZoomManager.GetViewportRegionOfInterest(size, RotationHelper.Instance.ConvertRotationToDegrees(rotation), true);
                if (area.IsCorrectedItem)
                {
                    ViewerContext.AddCorrectedPreviewScale(ZoomManager.ComputeProcessingScale(), region);
                }
                else
                {
                    ViewerContext.AddReferencePreviewScale(ZoomManager.ComputeProcessingScale(), region);
                }
            }

            ViewerContext.StartProcessing();
        }

        public void SetReferenceFile(IDopItem item, bool withCrop)
        {
            if (ViewerContext != null)
            {
                ViewerContext.ChangeReferencePreviewItem(item, withCrop);
                RefreshViewer();
                RequestPreviewScales();
            }
        }

        /// <summary>
        /// Tells the frame that the item shown in its corrected area changed (the corrected
        /// preview item of the viewer context, or none).
        /// </summary>
        protected void DisplayedItemChanged()
        {
            IDopItem item = ViewerContext == null || ViewerContext.CorrectedItem == null ? null : ViewerContext.CorrectedItem.Item;
            SpecificItemChanged(item as IDopInputItem);
        }

        public void RefreshViewer()
        {
            if (ViewerContainer != null && ViewerContainer.Control != null)
            {
                ViewerContainer.Control.Invalidate();
            }
        }

        /// <summary>
        /// One display area per element of the descriptor; null without a viewer context.
        /// </summary>
        protected virtual List<DisplayArea> TranslateModeDescriptor(ModeDescriptor modeDescriptor)
        {
            if (modeDescriptor == null || ViewerContext == null)
            {
                return null;
            }

            List<DisplayArea> areas = new List<DisplayArea>();
            bool multiAreaMode = modeDescriptor.Count > 1;
            foreach (ModeDescriptorElement element in modeDescriptor)
            {
                areas.Add(CreateArea(element, ViewerContext, multiAreaMode));
            }

            return areas;
        }

        /// <summary>
        /// The tag drawn over a corrected area: which preview it shows (intermediate or final);
        /// other areas have none.
        /// </summary>
        protected static string ConvertModeToFullCorrectedInfoString(ModeDescriptorElement modeDescriptorElement, bool hasIntermediatePreview)
        {
            if (modeDescriptorElement == null || !modeDescriptorElement.IsCorrected)
            {
                return null;
            }

            return hasIntermediatePreview ? "Intermediate" : null;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsVisibleProperty)
            {
                SpecificVisibleChanged((bool)e.NewValue);
                RequestPreviewScales();
            }
        }

        protected abstract DisplayArea CreateArea(ModeDescriptorElement modeDescriptorElement, ViewerContext viewerContext, bool multiAreaMode);

        protected abstract void SpecificItemChanged(IDopInputItem item);

        protected abstract void SpecificVisibleChanged(bool visible);

        #endregion
    }
}
