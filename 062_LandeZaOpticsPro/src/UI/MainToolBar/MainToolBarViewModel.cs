/*
 * Turns the state of the navigation, startup, selection, current-frame and full-screen services
 * into bindable toolbar properties and commands, and raises property-change notifications whenever
 * those services fire their events. The constructor reads the controller's current frame and zoom
 * manager, then subscribes to every service. Cleanup undoes these subscriptions. The
 * reference-image list is rebuilt on every read from the primary selected input item, its own
 * outputs and its sibling items' outputs, with one path list shared between the steps to drop
 * duplicate files. The dual-view command switches the cached frame's preview mode to before/after
 * and refreshes IsDualView.
 */
namespace LandeZa.OpticsPro.UI.MainToolBar
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;

    using Solvanex.Mvvm.Commands;
    using Solvanex.UI.Commands;

    using LandeZa.OpticsPro.Controls.DisplayGPU;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Viewer;
    using LandeZa.OpticsPro.Modules;
    using LandeZa.OpticsPro.UI.FineTune.StdModes;
    using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools;
    using LandeZa.OpticsPro.UI.VisualPresets;

    using PelveNex.Extensibility.Attributes;
    using PelveNex.UI.Interfaces;
    using PelveNex.UI.Mvvm;
    using PelveNex.UI.UI.ZoomManager;
    using PelveNex.UI.Viewing.Modes;
    using PelveNex.ViewModel;

    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// ViewModel of the main tool bar.
    /// </summary>
    [ExportModuleType]
    public class MainToolBarViewModel : ViewModelBase, PelveNex.Extensibility.IModuleBase
    {
        #region Fields

        private readonly IApplicationNavigationService applicationNavigationService;

        private readonly IAppStartupService applicationStartupService;

        private readonly ICurrentFrameController currentFrameController;

        private readonly IDopSelectionManager selectionManager;

        /// <summary>
        /// The "before" preview tool is built here from StandardTools.ToolBefore and kept apart
        /// from the imported tools. Only the ShowOriginalImage and ShowCorrectedImage commands
        /// switch its IsActive flag. Cleanup disposes of it.
        /// </summary>
        private readonly PreviewToolViewModel beforeTool;

        /// <summary>
        /// The imported tools are wrapped once in view models, sorted by Order and held in an
        /// array. Because of the array, every enumeration returns the same view model instances,
        /// and the Select is not run again.
        /// </summary>
        private readonly IEnumerable<PreviewToolViewModel> previewToolsViewModels;

        private readonly IFullscreenViewerController fullScreenViewerController;

        private readonly IDopInputItemHandler dopInputItemHandler;

        /// <summary>
        /// This is taken from the controller at construction and then updated from CurrentFrameChanged.
        /// </summary>
        private IGpuFrameBase currentFrame;

        /// <summary>
        /// This is the zoom manager whose PropertyChanged event is currently subscribed. It is kept
        /// so that the handler can be removed from it when the controller reports a new manager. It
        /// is null until the controller provides one.
        /// </summary>
        private ZoomManager currentZoomManager;

        /// <summary>
        /// This is the frame whose ModeChangedEvent is subscribed. Unlike currentFrame, it is set
        /// only when the navigation tab changes, so it can lag behind the controller's current
        /// frame.
        /// </summary>
        private IGpuFrameBase previousFrame;

        /// <summary>
        /// Backing field for IsAsShot. It is false until the first BlinkAsShotChanged event
        /// arrives.
        /// </summary>
        private bool isAsShot;

        #endregion
        
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MainToolBarViewModel"/> class.
        /// </summary>
        /// <param name="applicationNavigationService">The application navigation service.</param>
        /// <param name="applicationStartupService">The application startup service.</param>
        /// <param name="currentFrameController">The current frame controller.</param>
        /// <param name="selectionManager">The dop selection manager.</param>
        /// <param name="visualPresetPopupViewModel">The VisualPreset popup.</param>
        /// <param name="referenceImageSelectionCommand">The choice of the reference image.</param>
        /// <param name="toggleFullScreenCommand">The command for fullscreen mode.</param>
        /// <param name="fullScreenViewerController">The controller of fullscreen viewer.</param>
        /// <param name="previewTools">The list of preview tool.</param>
        /// <param name="dopInputItemHandler">Use to get sibling item</param>
        /// <param name="importTabSelectCommand">The command for switching to import tab.</param>
        /// <param name="customizeTabSelectCommand">The command for switching to customize tab.</param>
        /// <param name="resetSettingsCommand">The command to revert settings to as shot status.</param>
        [ImportingConstructor]
        public MainToolBarViewModel(
            [NotNull] IApplicationNavigationService applicationNavigationService,
            [NotNull] IAppStartupService applicationStartupService,
            [NotNull] ICurrentFrameController currentFrameController,
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] VisualPresetPopupViewModel visualPresetPopupViewModel,
            [NotNull][Import("BeforeImageReferenceCommand", typeof(BaseCommand))] ICommand referenceImageSelectionCommand,
            [NotNull][Import("ToggleFullscreenViewerVisibilityCommand", typeof(BaseCommand))] ICommand toggleFullScreenCommand,
            [NotNull] IFullscreenViewerController fullScreenViewerController,
            [NotNull][ImportMany] IEnumerable<IPreviewTool> previewTools,
            [NotNull] IDopInputItemHandler dopInputItemHandler,
            [NotNull][Import("ImportTabSelectCommand", typeof(BaseCommand))] ICommand importTabSelectCommand,
            [NotNull][Import("PreviewTabSelectCommand", typeof(BaseCommand))] ICommand customizeTabSelectCommand,
            [NotNull][Import("ResetSettingsCommand", typeof(BaseCommand))] ICommand resetSettingsCommand)

        {
            this.applicationNavigationService = applicationNavigationService;
            this.applicationStartupService = applicationStartupService;
            this.currentFrameController = currentFrameController;
            // This is a snapshot taken at construction. From then on, only OnCurrentFrameChanged
            // updates it.
            this.currentFrame = currentFrameController.CurrentFrame;
            this.selectionManager = selectionManager;
            this.fullScreenViewerController = fullScreenViewerController;
            this.ChangeReferenceImageCommand = referenceImageSelectionCommand;
            this.dopInputItemHandler = dopInputItemHandler;
            // ToArray forces the projection to run now. Without it, each read of
            // PreviewToolViewModels would create new PreviewToolViewModel objects.
            this.previewToolsViewModels = previewTools.Select(x => new PreviewToolViewModel(x)).OrderBy(x => x.Order).ToArray();
            this.beforeTool = new PreviewToolViewModel(StandardTools.ToolBefore);

            this.VisualPresetPopupViewModel = visualPresetPopupViewModel;
            this.ToggleFullScreenCommand = toggleFullScreenCommand;
            this.ImportTabSelectCommand = importTabSelectCommand;
            this.CustomizeTabSelectCommand = customizeTabSelectCommand;
            this.ResetSettingsCommand = resetSettingsCommand;

            this.ShowCorrectedImage = new RelayCommand(
                args =>
                    {
                        // The command argument must be a MouseButtonEventArgs. Any other argument,
                        // including null, makes the cast or the Handled assignment throw. Marking
                        // the event handled stops it from bubbling further.
                        this.beforeTool.IsActive = false;
                        ((System.Windows.Input.MouseButtonEventArgs)args).Handled = true;
                        // Passing null releases any mouse capture, so later mouse input is no
                        // longer sent to the capturing element.
                        Mouse.Capture(null);
                    });

            // This is the counterpart of ShowCorrectedImage. It accepts any argument and only
            // switches the before tool on.
            this.ShowOriginalImage = new RelayCommand(obj => this.beforeTool.IsActive = true);

            // The subscriptions are made here and are removed only by Cleanup. The zoom manager is
            // then subscribed separately through UpdateZoomManager.
            this.RegisterEvents();
            this.CreateDualViewCommands();
            // The current field is still null at this point, so this call only subscribes to the
            // controller's present zoom manager.
            this.UpdateZoomManager();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Unlike HasImageSelected, this checks the whole selection and not only the primary item.
        /// </summary>
        public bool CanDisplayResetSettingsTooltip => this.selectionManager.SelectedItems.Any();

        /// <summary>
        /// The text depends on the reset command's CanExecute with a null argument. For that reason
        /// it is raised again whenever the selection or the command's CanExecuteChanged changes.
        /// </summary>
        public string ResetSettingsTooltip => this.ResetSettingsCommand.CanExecute(null)
                                                ? Properties.Resources.ResetSettingsTooltip
                                                : Properties.Resources.CannotResetSettingsTooltip;

        /// <summary>
        /// This mirrors the blink state pushed by the frame controller. It is private set, so
        /// bindings can only read it.
        /// </summary>
        public bool IsAsShot
        {
            get => this.isAsShot;
            private set
            {
                this.isAsShot = value;
                // IsOriginalImageShown is derived from this value, so both names are raised
                // together. Without the second name, bindings to it would show a stale value. The
                // setter raises both names even when the value has not changed.
                this.RaisePropertiesChanged(
                    () => this.IsAsShot,
                    () => this.IsOriginalImageShown);
            }
        }

        /// <summary>
        /// This is true only when a primary item exists and the controller last reported
        /// blink-as-shot as true. For example, with blink on but nothing selected, it is false.
        /// </summary>
        public bool IsOriginalImageShown => this.HasImageSelected && this.IsAsShot;

        public IEnumerable<PreviewToolViewModel> PreviewToolViewModels => this.previewToolsViewModels;

        /// <summary>
        /// This is true when the navigation service's current tab is
        /// ApplicationNavigationTab.Import. Whenever the tab changes, both tab flags are raised
        /// again.
        /// </summary>
        public bool IsOrganizeTabOpen => this.applicationNavigationService.CurrentTab == ApplicationNavigationTab.Import;

        public bool IsCustomizeTabOpen => this.applicationNavigationService.CurrentTab == ApplicationNavigationTab.Customize;

        public bool HasImageSelected => this.selectionManager.PrimarySelectedItem != null;

        public bool IsFullScreenViewer => this.fullScreenViewerController.IsVisible;

        /// <summary>
        /// This is false when there is no primary selected item. Otherwise it returns that item's
        /// CanProcess flag.
        /// </summary>
        public bool IsToolsAvailable
        {
            get
            {
                if (this.selectionManager.PrimarySelectedItem != null)
                {
                    IDopItem item = this.selectionManager.PrimarySelectedItem;
                    return item.CanProcess;
                }

                return false;
            }
        }

        public VisualPresetPopupViewModel VisualPresetPopupViewModel { get; private set; }

        /// <summary>
        /// Gets or sets the scale factor.
        /// </summary>
        public double ScaleFactor
        {
            // This returns 0 while no zoom manager is available. The setter then ignores the
            // value, so writes before a manager exists are lost.
            get => this.currentZoomManager?.ScaleFactor ?? 0;
            set
            {
                if (this.currentZoomManager != null)
                {
                    this.currentZoomManager.ScaleFactor = value;
                }
            }
        }

        public bool IsDualView
        {
            get
            {
                // With no cached frame, the mode is null.
                // StandardModes.ModeBeforeAfter.Equals(null) then gives false.
                var mode = GetCurrentMode();
                return StandardModes.ModeBeforeAfter.Equals(mode);
            }
        }

        /// <summary>
        /// Gets the dual view command.
        /// </summary>
        public ICommand DualViewCommand { get; private set; }

        /// <summary>
        /// Gets the change reference image command.
        /// </summary>
        public ICommand ChangeReferenceImageCommand { get; private set; }

        /// <summary>
        /// Gets the reference items.
        /// </summary>
        public IEnumerable<ReferenceItemViewModel> ReferenceItems => this.GetReferenceItems();

        /// <summary>
        /// This reads the controller every time. It does not use the cached currentFrame field,
        /// which changes only through CurrentFrameChanged.
        /// </summary>
        public object CurrentFrame => this.currentFrameController.CurrentFrame;

        /// <summary>
        /// Gets the command to switch to the customize tab.
        /// </summary>
        public ICommand CustomizeTabSelectCommand { get; }

        /// <summary>
        /// Gets the command to switch to the import tab.
        /// </summary>
        public ICommand ImportTabSelectCommand { get; }

        /// <summary>
        /// Gets the reset settings command.
        /// </summary>
        public ICommand ResetSettingsCommand { get; }

        /// <summary>
        /// Gets the command to show corrected image.
        /// </summary>
        public ICommand ShowCorrectedImage { get; }

        /// <summary>
        /// Gets the command to show original image.
        /// </summary>
        public ICommand ShowOriginalImage { get; }

        /// <summary>
        /// Gets the command to toggle the full screen viewer.
        /// </summary>
        public ICommand ToggleFullScreenCommand { get; }

        #endregion

        #region methods

        /// <summary>
        /// Cleanup instance.
        /// </summary>
        public override void Cleanup()
        {
            // This removes every subscription added in RegisterEvents before the base cleanup
            // runs. Without it, the services would keep calling into this view model and keep it
            // alive.
            this.UnregisterEvents();
            this.beforeTool.Cleanup();
            base.Cleanup();
        }

        /// <summary>
        /// Returns the preview mode of the cached frame, or null when no frame has been received
        /// yet.
        /// </summary>
        private PreviewMode GetCurrentMode()
        {
            if (this.currentFrame != null)
            {
                return this.currentFrame.CurrentMode;
            }

            return null;
        }

        /// <summary>
        /// Create the dual view command.
        /// </summary>
        private void CreateDualViewCommands()
        {
            // The command ignores its argument. It always requests ModeBeforeAfter and does not
            // switch back.
            this.DualViewCommand = new RelayCommand(x => this.ChangePreviewMode(StandardModes.ModeBeforeAfter));
        }

        /// <summary>
        /// Change preview mode.
        /// </summary>
        /// <param name="mode">
        /// The mode.
        /// </param>
        private void ChangePreviewMode(PreviewMode mode)
        {
            // This relies on currentFrame, which is taken from the controller at construction and
            // kept current by CurrentFrameChanged.
            this.currentFrame.ChangePreviewMode(mode);
            // IsDualView is raised directly here and not left to PreviewModeChanged. That handler
            // is attached only after a navigation tab change, so it may not fire.
            this.RefreshDualViewButton();
        }

        /// <summary>
        /// Refresh the dual view button.
        /// </summary>
        private void RefreshDualViewButton()
        {
            // Every path that can change the current frame's mode ends here: the dual-view
            // command, a frame switch, application start and ModeChangedEvent.
            this.RaisePropertiesChanged(() => this.IsDualView);
        }

        /// <summary>
        /// Gets reference items.
        /// </summary>
        /// <returns>The reference items.</returns>
        private IEnumerable<ReferenceItemViewModel> GetReferenceItems()
        {
            List<ReferenceItemViewModel> referenceItems = new List<ReferenceItemViewModel>();
            // Both a null primary item and an item that is not an IDopInputItem lead to an empty
            // list.
            IDopInputItem selectedItem = this.selectionManager.PrimarySelectedItem as IDopInputItem;
            if (selectedItem == null)
            {
                return referenceItems;
            }

            // This reads the global crop-comparison setting. It decides which of the two as-shot
            // entries is marked active.
            bool isCropComparisonActive = PelveNex.UI.Properties.Settings.Default.ComparisonWithCrop;
            // The as-shot entries are active only when the viewer's reference item is the selected
            // item itself, compared by reference.
            bool isAsShotSelected = ReferenceEquals(
                this.currentFrameController.CurrentFrame.ViewerContext.ReferenceItem.Item,
                selectedItem);

            // The output step and then the virtual-copy step share this list of full paths. A file
            // already listed under the item's own outputs is skipped among the virtual copies, so
            // the call order sets which section keeps it.
            List<string> addedPaths = new List<string>();
            referenceItems.Add(new ReferenceItemViewModel(Properties.Resources.DropDownReferenceImageLabel));
            // Exactly one of the two as-shot entries can be active. For example, with the crop
            // setting on and the selected item as reference, the first entry gets false and the
            // with-crop entry gets true. When the reference is something else, both get false.
            referenceItems.Add(this.GetAsShotReferenceItem(selectedItem, !isCropComparisonActive && isAsShotSelected));
            referenceItems.Add(this.GetAsShotWithCropReferenceItem(selectedItem, isCropComparisonActive && isAsShotSelected));
            referenceItems.AddRange(this.GetOutputReferenceItems(selectedItem, addedPaths));
            referenceItems.AddRange(this.GetVirtualCopyReferenceItems(selectedItem, addedPaths));
            return referenceItems;
        }

        private IEnumerable<ReferenceItemViewModel> GetVirtualCopyReferenceItems(IDopInputItem selectedItem, ICollection<string> addedPaths)
        {
            List<ReferenceItemViewModel> referenceItems = new List<ReferenceItemViewModel>();

            // The true flag is passed to GetItemSiblings as it stands. The result is copied into
            // an array because it is enumerated twice, once by Any and once by the loop.
            IEnumerable<IDopInputItem> siblings = this.dopInputItemHandler.GetItemSiblings(selectedItem, true).ToArray();

            if (siblings.Any())
            {
                foreach (IDopInputItem dopInputItem in siblings)
                {
                    // The label is the sibling's name followed by its VirtualCopyIndex in
                    // brackets. For example, name "IMG" with index 2 gives "IMG (2)".
                    string vcFilename = $"{dopInputItem.Name} ({dopInputItem.VirtualCopyIndex})";
                    if (!dopInputItem.OutputItems.Any())
                    {
                        // A sibling that has no outputs still gets one entry. It uses the
                        // proof-item format and a null item, so it cannot be chosen as a reference
                        // image. This entry alone is enough to make the section header appear.
                        referenceItems.Add(new ReferenceItemViewModel(string.Format(Properties.Resources.Multiproof_ProofItem_Format, vcFilename), false, null, false, false));
                        continue;
                    }

                    foreach (IDopOutputItem dopOutputItem in dopInputItem.OutputItems)
                    {
                        // Only file-based sources are listed. Outputs whose source is not an
                        // IDopFileSource are skipped without any entry.
                        IDopFileSource source = dopOutputItem.Source as IDopFileSource;
                        if (source != null)
                        {
                            // Availability is checked again on each build of the list, and every
                            // read of ReferenceItems triggers a build.
                            source.CheckAvailability();
                            // This skips any output whose full path is already in the shared list.
                            // For example, if two siblings point at the same file, only the first
                            // one gets an entry.
                            if (source.IsAvailable && !addedPaths.Contains(((IDopFileSource)dopOutputItem.Source).FullPath))
                            {
                                // Replace single underscore by double underscores because "_" has a particular meaning for XAML
                                referenceItems.Add(new ReferenceItemViewModel(string.Format("{0} - {1}", vcFilename, dopOutputItem.Format.OutputName).Replace("_", "__"),
                                    ReferenceEquals(this.currentFrameController.CurrentFrame.ViewerContext.ReferenceItem.Item, dopOutputItem), dopOutputItem, false));
                                // The path is recorded only after its entry has been added, so
                                // skipped or unavailable outputs do not block later duplicates of
                                // the same path.
                                addedPaths.Add(((IDopFileSource)dopOutputItem.Source).FullPath);
                            }
                        }
                    }
                }
            }

            // Both inserts go to index 0, so the result is the null entry first, then the section
            // header, then the items. Nothing is added when the section is empty.
            if (referenceItems.Count > 0)
            {
                referenceItems.Insert(0, new ReferenceItemViewModel(Properties.Resources.Multiproof_VirtualCopies));
                referenceItems.Insert(0, null);
            }

            return referenceItems;
        }

        /// <summary>
        /// This mirrors the virtual-copy step for the selected item's own outputs. Here the label
        /// uses the item name alone, and an item without outputs produces no entry.
        /// </summary>
        private IEnumerable<ReferenceItemViewModel> GetOutputReferenceItems(IDopInputItem selectedItem, ICollection<string> addedPaths)
        {
            IList<ReferenceItemViewModel> referenceItems = new List<ReferenceItemViewModel>();

            if (selectedItem.OutputItems.Any())
            {
                foreach (IDopOutputItem dopOutputItem in selectedItem.OutputItems)
                {
                    IDopFileSource source = dopOutputItem.Source as IDopFileSource;
                    if (source != null)
                    {
                        source.CheckAvailability();
                        // The check and record of full paths here run before the virtual-copy
                        // step, so these entries win any duplicate path.
                        if (source.IsAvailable && !addedPaths.Contains(((IDopFileSource)dopOutputItem.Source).FullPath))
                        {
                            // Replace single underscore by double underscores because "_" has a particular meaning for XAML
                            referenceItems.Add(new ReferenceItemViewModel(string.Format("{0} - {1}", selectedItem.Name, dopOutputItem.Format.OutputName).Replace("_", "__"),
                                ReferenceEquals(this.currentFrameController.CurrentFrame.ViewerContext.ReferenceItem.Item, dopOutputItem), dopOutputItem, false));
                            addedPaths.Add(((IDopFileSource)dopOutputItem.Source).FullPath);
                        }
                    }
                }
            }

            // As with the virtual copies, the null entry ends up before the header. An empty
            // section returns an empty list, with no header.
            if (referenceItems.Count > 0)
            {
                referenceItems.Insert(0, new ReferenceItemViewModel(Properties.Resources.Multiproof_OutputImages));
                referenceItems.Insert(0, null);
            }

            return referenceItems;
        }

        /// <summary>
        /// As shot is the selected item itself, compared without its crop.
        /// </summary>
        private ReferenceItemViewModel GetAsShotReferenceItem(IDopInputItem selectedItem, bool isCropComparisonActive)
        {
            // The boolean is passed straight through as the entry's second constructor argument.
            // GetReferenceItems computes it as whether this entry is the active one.
            return new ReferenceItemViewModel(PelveNex.UI.Properties.Resources.AsShot, isCropComparisonActive, selectedItem);
        }

        private ReferenceItemViewModel GetAsShotWithCropReferenceItem(IDopInputItem selectedItem, bool isCropComparisonActive)
        {
            // This differs from the plain as-shot entry only by its label and the extra true
            // argument.
            return new ReferenceItemViewModel(PelveNex.UI.Properties.Resources.AsShotWithCrop, isCropComparisonActive, selectedItem, true);
        }

        /// <summary>
        /// Update the current zoom manager.
        /// </summary>
        private void UpdateZoomManager()
        {
            // The handler is removed from the old manager before the field is replaced. Otherwise
            // the old manager would keep refreshing this view model, and a repeated call would
            // subscribe twice. Both helpers accept null.
            this.UnregisterEvents(this.currentZoomManager);
            this.currentZoomManager = this.currentFrameController.CurrentZoomManager;
            this.RegisterEvents(this.currentZoomManager);
        }

        /// <summary>
        /// Refresh the zoom control.
        /// </summary>
        private void RefreshZoomControl()
        {
            // Only ScaleFactor is raised, whichever zoom manager property actually changed.
            this.RaisePropertyChanged(() => this.ScaleFactor);
        }

        /// <summary>
        /// Register to events.
        /// </summary>
        private void RegisterEvents()
        {
            // Every subscription here needs a matching removal in UnregisterEvents. Cleanup relies
            // on that method alone to detach.
            this.applicationNavigationService.ApplicationNavigationTabChanged += this.OnApplicationNavigationTabChanged;
            this.applicationStartupService.ApplicationStarted += this.OnApplicationStarted;
            this.currentFrameController.CurrentFrameChanged += this.OnCurrentFrameChanged;
            this.currentFrameController.CurrentZoomManagerChanged += this.OnCurrentZoomManagerChanged;
            this.currentFrameController.BlinkAsShotChanged += this.OnControllerOnBlinkAsShotChanged;
            this.selectionManager.PrimarySelectedItemChanged += this.OnPrimarySelectedItemChanged;
            this.selectionManager.SelectedItemsChanged += this.OnSelectedItemsChanged;
            this.fullScreenViewerController.VisibilityChanged += this.OnFullScreenVisibilityChanged;
            this.ResetSettingsCommand.CanExecuteChanged += this.OnResetSettingsCommandCanExecuteChanged;
        }

        /// <summary>
        /// Unregister to events.
        /// </summary>
        private void UnregisterEvents()
        {
            // This matches RegisterEvents one for one. It does not touch the zoom manager or the
            // frame mode subscriptions, which are tracked by their own fields.
            this.applicationNavigationService.ApplicationNavigationTabChanged -= this.OnApplicationNavigationTabChanged;
            this.applicationStartupService.ApplicationStarted -= this.OnApplicationStarted;
            this.currentFrameController.CurrentFrameChanged -= this.OnCurrentFrameChanged;
            this.currentFrameController.CurrentZoomManagerChanged -= this.OnCurrentZoomManagerChanged;
            this.currentFrameController.BlinkAsShotChanged -= this.OnControllerOnBlinkAsShotChanged;
            this.selectionManager.PrimarySelectedItemChanged -= this.OnPrimarySelectedItemChanged;
            this.selectionManager.SelectedItemsChanged -= this.OnSelectedItemsChanged;
            this.fullScreenViewerController.VisibilityChanged -= this.OnFullScreenVisibilityChanged;
            this.ResetSettingsCommand.CanExecuteChanged -= this.OnResetSettingsCommandCanExecuteChanged;
        }

        /// <summary>
        /// Register to zoom manager events.
        /// </summary>
        /// <param name="zoomManager">
        /// The zoom manager.
        /// </param>
        private void RegisterEvents(ZoomManager zoomManager)
        {
            if (zoomManager != null)
            {
                zoomManager.PropertyChanged += this.OnZoomManagerPropertyChanged;
            }
        }

        /// <summary>
        /// Unregister to zoom manager events.
        /// </summary>
        /// <param name="zoomManager">
        /// The zoom manager.
        /// </param>
        private void UnregisterEvents(ZoomManager zoomManager)
        {
            if (zoomManager != null)
            {
                zoomManager.PropertyChanged -= this.OnZoomManagerPropertyChanged;
            }
        }

        /// <summary>
        /// Refresh properties when the tab navigation has changed.
        /// </summary>
        /// <param name="newTab">The tab that has been opened.</param>
        private void OnApplicationNavigationTabChanged(ApplicationNavigationTab newTab)
        {
            // The new tab is not used. Both flags read the navigation service directly.
            this.RaisePropertiesChanged(() => this.IsOrganizeTabOpen, () => this.IsCustomizeTabOpen);

            // The move of the mode-change subscription to the controller's present frame happens
            // only on a tab change.
            this.SubscribePreviewModeChanged();
        }

        /// <summary>
        /// Subscribe the preview mode changed event.
        /// </summary>
        private void SubscribePreviewModeChanged()
        {
            // The handler is detached from the last subscribed frame first. If the current frame
            // is that same frame, the detach and the attach leave exactly one subscription.
            if (this.previousFrame != null)
            {
                this.previousFrame.ModeChangedEvent -= this.PreviewModeChanged;
            }

            // The controller must have a current frame at this point. A null frame would make this
            // line throw.
            this.currentFrameController.CurrentFrame.ModeChangedEvent += this.PreviewModeChanged;
            this.previousFrame = this.currentFrameController.CurrentFrame;
        }

        /// <summary>
        /// Called when the preview mode has changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The parameters of the event.</param>
        private void PreviewModeChanged(object sender, ModeChangedEventArgs e)
        {
            this.RefreshDualViewButton();
        }

        /// <summary>
        /// Called when the application has started.
        /// </summary>
        private void OnApplicationStarted()
        {
            this.RefreshDualViewButton();
        }

        /// <summary>
        /// Called when the zoom manager has changed.
        /// </summary>
        /// <param name="newZoomManager">The new zoom manager.</param>
        private void OnCurrentZoomManagerChanged(ZoomManager newZoomManager)
        {
            // The new manager argument is not used. UpdateZoomManager reads the controller's
            // CurrentZoomManager instead.
            this.UpdateZoomManager();
            // A new manager can have a different scale, so ScaleFactor is raised even though the
            // new manager has not changed any property yet.
            this.RefreshZoomControl();
        }

        /// <summary>
        /// Called when the current frame has changed.
        /// </summary>
        /// <param name="newFrame">The new frame.</param>
        private void OnCurrentFrameChanged(IGpuFrameBase newFrame)
        {
            // Only the cached frame used by the dual-view command and IsDualView changes here. The
            // ModeChangedEvent subscription stays on previousFrame until the next tab change.
            this.currentFrame = newFrame;
            this.RefreshDualViewButton();
        }
        
        /// <summary>
        /// The four raised properties all depend on the selection, and the tooltip text also
        /// depends on the reset command's state.
        /// </summary>
        private void OnPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            this.RaisePropertyChanged(() => this.HasImageSelected);
            this.RaisePropertyChanged(() => this.IsToolsAvailable);
            this.RaisePropertyChanged(() => this.CanDisplayResetSettingsTooltip);
            this.RaisePropertyChanged(() => this.ResetSettingsTooltip);
        }

        /// <summary>
        /// This raises the same four properties as the primary-selection handler, because
        /// CanDisplayResetSettingsTooltip checks the whole selection.
        /// </summary>
        private void OnSelectedItemsChanged(object sender, SelectedItemsChangedEventArgs args)
        {
            this.RaisePropertyChanged(() => this.HasImageSelected);
            this.RaisePropertyChanged(() => this.IsToolsAvailable);
            this.RaisePropertyChanged(() => this.CanDisplayResetSettingsTooltip);
            this.RaisePropertyChanged(() => this.ResetSettingsTooltip);
        }

        private void OnFullScreenVisibilityChanged(bool isVisible)
        {
            this.RaisePropertyChanged(() => this.IsFullScreenViewer);
        }

        /// <summary>
        /// Both tooltip properties are raised again, because ResetSettingsTooltip calls CanExecute
        /// each time it is read.
        /// </summary>
        private void OnResetSettingsCommandCanExecuteChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => this.CanDisplayResetSettingsTooltip);
            this.RaisePropertyChanged(() => this.ResetSettingsTooltip);
        }

        /// <summary>
        /// Called when a property of the zoom manager has changed.
        /// </summary>
        /// <typeparam name="TSender">The type of the sender.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="sender">The sender.</param>
        /// <param name="value">The value.</param>
        private void OnZoomManagerPropertyChanged<TSender, TValue>(TSender sender, TValue value)
        {
            // The sender and value are ignored. Any zoom manager property change leads to a
            // ScaleFactor refresh.
            this.RefreshZoomControl();
        }
        
        private void OnControllerOnBlinkAsShotChanged(bool blinkAsShot)
        {
            // Going through the property setter raises both IsAsShot and IsOriginalImageShown.
            this.IsAsShot = blinkAsShot;
        }
        
        #endregion
    }
}
