/*
 * Backs the main menu of the application window and exposes menu state and menu item lists as
 * bindable properties. Selection-manager events drive it: a change of primary selection builds a
 * new DopItemViewModel with its export status, rating and module status children, and swaps it in
 * through the dispatcher. Child PropertyChanged events, activation reloads, live review changes
 * and settings changes are turned into change notifications for the properties derived from them.
 * The palette menu and the fine-tune grid subscription are created lazily on the first navigation
 * tab change. Cleanup must be called to detach these handlers and clean up the owned child view
 * models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Solvanex.ApplicationUpdate.Interfaces;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Export;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.UI;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.Interfaces.UI.Presets;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.UI.FineTune;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.ViewModel;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.Main
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Menu view model whose selection-dependent properties are recomputed on every read, so
    /// raising their names is enough to refresh the bindings.
    /// </summary>
    [DebuggerDisplay("Name: {Name}")]
    public class DOPMainMenuViewModel : ViewModelBase
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly IApplicationNavigationService applicationNavigationService;
        private readonly FilmPackAllFeature filmPackAllFeature;
        private readonly ViewPointAllFeature viewPointAllFeature;
        private readonly DopFilmStripViewModel dopFilmStripViewModel;
        private readonly IExportStatusService exportStatusService;
        private readonly IActivationService activationService;
        private readonly IDispatcherHelper dispatcherHelper;
        /// <summary>
        /// Handed to every ModuleStatusViewModel built for a new primary selection.
        /// </summary>
        private readonly BaseCommand downloadCafCommand;
        private readonly IRatingHelper ratingHelper;
        private readonly IPresetsContainer presetsContainer;
        private readonly IImportPluginsManager importPluginsManager;
        private readonly IFilmStripImagesSelector filmStripImagesSelector;
        private readonly INoiseCorrectionHelper noiseCorrectionHelper;
        /// <summary>
        /// The three ShouldProcess commands are not used here directly; they are passed into each
        /// DopItemViewModel created for the primary selection.
        /// </summary>
        private readonly IBaseCommand shouldProcessYesCommand;
        private readonly IBaseCommand shouldProcessNoCommand;
        private readonly IBaseCommand shouldProcessMaybeCommand;
        /// <summary>
        /// Backing field of CurrentTab, seeded from the navigation service in the constructor.
        /// </summary>
        private ApplicationNavigationTab currentTab;
        /// <summary>
        /// Stays null until the first navigation tab change; a non-null value also tells
        /// UnregisterEvents that the grid-visibility subscription exists.
        /// </summary>
        private FineTuneFrame fineTuneFrame;
       
        /// <summary>
        /// For XAML purpose only
        /// </summary>
        public DOPMainMenuViewModel() : this(
            Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>(),
            Services.Helper.ServiceLocator().GetModule<IApplicationNavigationService>(),
            Services.Helper.ServiceLocator().GetModule<FilmPackAllFeature>(),
            Services.Helper.ServiceLocator().GetModule<ViewPointAllFeature>(),
            Services.Helper.ServiceLocator().GetModule<DopFilmStripViewModel>(),
            Services.Helper.ServiceLocator().GetModule<IExportStatusService>(),
            Services.Helper.ServiceLocator().GetModule<IActivationService>(),
            Services.Helper.ServiceLocator().GetModule<BaseCommand>("DownloadCafCommand"),
            Services.Helper.ServiceLocator().GetModule<IRatingHelper>(),
            DispatcherHelper.Instance,
            Services.Helper.ServiceLocator().GetModule<IWorkspaceService>(), 
            Services.Helper.ServiceLocator().GetModule<IPresetsContainer>(), 
            Services.Helper.ServiceLocator().GetModule<IImportPluginsManager>(),
            Services.Helper.ServiceLocator().GetModule<IFilmStripImagesSelector>(),
            Services.Helper.ServiceLocator().GetModule<INoiseCorrectionHelper>(),
            Services.Helper.ServiceLocator().GetModule<IApplicationUpdateService>(),
            Services.Helper.ServiceLocator().GetModule<BaseCommand>("ShouldProcessCommandYes"),
            Services.Helper.ServiceLocator().GetModule<BaseCommand>("ShouldProcessCommandNo"),
            Services.Helper.ServiceLocator().GetModule<BaseCommand>("ShouldProcessCommandMaybe"))
        {            
        }

        /// <summary>
        /// Takes all collaborators explicitly and creates the workspace and notification menus
        /// itself. Selection and tab-change handlers are attached here, and the remaining ones in
        /// RegisterEvents; UnregisterEvents detaches both sets.
        /// </summary>
        internal DOPMainMenuViewModel(
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] IApplicationNavigationService applicationNavigationService,
            [NotNull] FilmPackAllFeature filmPackAllFeature,
            [NotNull] ViewPointAllFeature viewPointAllFeature,
            [NotNull] DopFilmStripViewModel dopFilmStripViewModel,
            [NotNull] IExportStatusService exportStatusService,
            [NotNull] IActivationService activationService,
            [NotNull] BaseCommand downloadCafCommand,
            [NotNull] IRatingHelper ratingHelper,
            [NotNull] IDispatcherHelper dispatcherHelper,
            [NotNull] IWorkspaceService workspaceService, 
            [NotNull] IPresetsContainer presetsContainer,
            [NotNull] IImportPluginsManager importPluginsManager,
            [NotNull] IFilmStripImagesSelector filmStripImagesSelector,
            [NotNull] INoiseCorrectionHelper noiseCorrectionHelper,
            [NotNull] IApplicationUpdateService applicationUpdateService,
            [NotNull] IBaseCommand shouldProcessYesCommand,
            [NotNull] IBaseCommand shouldProcessNoCommand,
            [NotNull] IBaseCommand shouldProcessMaybeCommand)
        {
            this.selectionManager = selectionManager;
            this.applicationNavigationService = applicationNavigationService;
            this.filmPackAllFeature = filmPackAllFeature;
            this.viewPointAllFeature = viewPointAllFeature;
            this.dopFilmStripViewModel = dopFilmStripViewModel;
            this.exportStatusService = exportStatusService;
            this.activationService = activationService;
            this.dispatcherHelper = dispatcherHelper;
            this.downloadCafCommand = downloadCafCommand;
            this.ratingHelper = ratingHelper;
            this.presetsContainer = presetsContainer;
            WorkspaceMenu = new WorkspaceMenuViewModel(workspaceService);
            this.importPluginsManager = importPluginsManager;
            this.filmStripImagesSelector = filmStripImagesSelector;
            this.noiseCorrectionHelper = noiseCorrectionHelper;
            this.shouldProcessYesCommand = shouldProcessYesCommand;
            this.shouldProcessNoCommand = shouldProcessNoCommand;
            this.shouldProcessMaybeCommand = shouldProcessMaybeCommand;
            // The notification menu receives two values from the update service; Cleanup also
            // cleans it up.
            NotificationViewModel = new NotificationViewModel(applicationUpdateService.IsNewUpdateStarted, applicationUpdateService.ReleaseNotePath);

            // Starts with no primary item, so the Rating and ShouldProcess properties return their
            // no-selection defaults until the first PrimarySelectedItemChanged dispatch completes.
            SelectedItem = null;
            this.selectionManager.PrimarySelectedItemChanged += PrimarySelectedItemChanged;           
            this.selectionManager.SelectedItemsChanged += FilmStripSelectionChanged;

            // Copies the current tab without going through ApplicationNavigationTabChanged, so
            // PaletteMenu and fineTuneFrame stay null until the service raises its first tab
            // change.
            CurrentTab = applicationNavigationService.CurrentTab;
            applicationNavigationService.ApplicationNavigationTabChanged += ApplicationNavigationTabChanged;

            RegisterEvents();
        }

        /// <summary>
        /// Detaches event handlers before cleaning up the child menus, so no notification reaches
        /// this instance while its children are being torn down. PaletteMenu uses a null check
        /// because it only exists after a tab change.
        /// </summary>
        public override void Cleanup()
        {
            UnregisterEvents();

            WorkspaceMenu.Cleanup();
            PaletteMenu?.Cleanup();
            NotificationViewModel.Cleanup();

            base.Cleanup();
        }

        /// <summary>
        /// Builds a new collection on every read. It is empty when no selected item is an
        /// IDopInputItem; otherwise it holds the browse entry followed by one entry per editor, so
        /// three editors give four entries.
        /// </summary>
        public ObservableCollection<ExternalEditorItem> InputExternalEditorItems
        {
            get
            {
                ObservableCollection<ExternalEditorItem> externalEditorItems = new ObservableCollection<ExternalEditorItem>();

                if (selectionManager.SelectedItems.Any(i => i is IDopInputItem))
                {
                    externalEditorItems.Add(ExternalEditorItem.BrowseItem);
                    foreach (ExternalEditor editor in ExternalEditor.Editors)
                    {
                        externalEditorItems.Add(new ExternalEditorItem(editor));
                    }
                }

                return externalEditorItems;
            }
        }

        /// <summary>
        /// Collects the outputs of every selected input item. For example, two selected inputs with
        /// zero and two outputs give two outputs, which yields the browse entry plus all editors.
        /// If no selected input has an output, the list holds only the NoOutputItem entry, so the
        /// menu is never empty.
        /// </summary>
        public ObservableCollection<ExternalEditorItem> OutputExternalEditorItems
        {
            get
            {
                ObservableCollection<ExternalEditorItem> externalEditorItems = new ObservableCollection<ExternalEditorItem>();

                if (selectionManager.SelectedItems.OfType<IDopInputItem>().SelectMany(x => x.OutputItems).Any())
                {
                    externalEditorItems.Add(ExternalEditorItem.BrowseItem);
                    foreach (ExternalEditor editor in ExternalEditor.Editors)
                    {
                        externalEditorItems.Add(new ExternalEditorItem(editor));
                    }
                }
                else
                {
                    externalEditorItems.Add(ExternalEditorItem.NoOutputItem);
                }

                return externalEditorItems;
            }
        }

        /// <summary>
        /// Re-queries the import history on each read, so RaiseProperties raising RecentProjects
        /// makes bindings fetch it again.
        /// </summary>
        public IEnumerable<IImportHistoryItem> RecentProjects => importPluginsManager.GetHistory("dopprojectlist", 5);

        public ApplicationNavigationTab CurrentTab
        {
            get
            {
                return currentTab;
            }
            // Notifies only on an actual change, so a repeated tab event with the same tab raises
            // nothing.
            set
            {
                if (value != currentTab)
                {
                    currentTab = value;
                    RaisePropertyChanged(() => CurrentTab);
                }
            }
        }

        public NotificationViewModel NotificationViewModel { get; }

        public DopItemViewModel SelectedItem { get; private set; }

        /// <summary>
        /// Null whenever SelectedItem is null, which the ModuleCommandHeader and selected-item
        /// event methods depend on.
        /// </summary>
        public ModuleStatusViewModel ModuleStatusViewModel => SelectedItem?.ModuleStatusViewModel;

        /// <summary>
        /// With no module status, as when nothing is selected, the download label is shown. NoCaf
        /// and NoCafButAvailable also give the download label, while both ambiguity states give the
        /// ambiguities label. Any other status value throws ArgumentOutOfRangeException from the
        /// getter.
        /// </summary>
        public string ModuleCommandHeader
        {
            get
            {
                if (ModuleStatusViewModel != null)
                {
                    switch (ModuleStatusViewModel.Status)
                    {
                        case ModuleStatus.NoCaf:
                        case ModuleStatus.NoCafButAvailable:
                            return Properties.Resources.MenuProject_DownloadCAF;
                        case ModuleStatus.CafAmbiguity:
                        case ModuleStatus.CafAmbiguityResolved:
                            return Properties.Resources.MenuProject_Ambiguities;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                return Properties.Resources.MenuProject_DownloadCAF;
            }

        }

        public WorkspaceMenuViewModel WorkspaceMenu { get; private set; }

        public PaletteMenuViewModel PaletteMenu { get; private set; }

        /// <summary>
        /// Falls back to Rating.Nothing without a primary item, and otherwise reads the current
        /// rating of its RatingViewModel.
        /// </summary>
        public Rating SelectedItemRating => SelectedItem == null ? Rating.Nothing : SelectedItem.RatingViewModel.Rating;

        /// <summary>
        /// Falls back to ShouldProcess.Maybe without a primary item.
        /// </summary>
        public ShouldProcess SelectedItemShouldProcess => SelectedItem == null ? ShouldProcess.Maybe : SelectedItem.ExportStatusViewModel.ShouldProcess;

        /// <summary>
        /// True when at least one selected item is not CannotProcess; an empty selection gives
        /// false.
        /// </summary>
        public bool CanApplyPreset => selectionManager.SelectedItems.Any(item => item.ProcessingStatus != BatchStatus.CannotProcess);

        /// <summary>
        /// Formats the Delete key for the resource culture on each read.
        /// </summary>
        public string DeleteShortcutLabel => new KeyGesture(Key.Delete).GetDisplayStringForCulture(Resources.Culture);

        public string FilmPackDemoVersion => filmPackAllFeature.DemoDisplayName;

        public bool CanUpgradeFilmPack => filmPackAllFeature.CanUpgrade;

        public bool IsInfoVisible => Settings.Default.FinetuneInfoOn;

        /// <summary>
        /// Reads the fine-tune control from the main window on each read and gives false while that
        /// control is null.
        /// </summary>
        public bool IsGridVisible => MainWindow.MainWin.FineTuneCtrl != null && MainWindow.MainWin.FineTuneCtrl.IsGridVisible;

        public bool IsFilmStripFloating => dopFilmStripViewModel.IsFloating;

        public bool IsLiveReviewEnabled => filmStripImagesSelector.IsLiveReviewEnabled;

        /// <summary>
        /// Requires a primary item whose export status reports that it can process.
        /// </summary>
        public bool CanProcess
        {
            get { return SelectedItem != null && SelectedItem.ExportStatusViewModel.CanProcess; }
        }

        public bool HasSelection => selectionManager.SelectedItems.Any();

        public bool CanActivateViewPoint => !viewPointAllFeature.IsActivated;

        public string ViewPointDemoVersion => viewPointAllFeature.DemoDisplayName;

        public IPresetsContainer Presets
        {
            get { return this.presetsContainer; }
        }

        /// <summary>
        /// Both properties read activation-dependent feature state, so a reload of the activation
        /// service refreshes them.
        /// </summary>
        private void OnActivationServiceReloaded()
        {
            RaisePropertyChanged(() => CanUpgradeFilmPack);
            RaisePropertyChanged(() => CanActivateViewPoint);
        }

        /// <summary>
        /// These subscriptions are paired with the matching removals in UnregisterEvents; the
        /// selection and tab handlers are attached in the constructor instead.
        /// </summary>
        private void RegisterEvents()
        {
            Settings.Default.Subscribe(RaiseInfoVisibleChanged, x => x.FinetuneInfoOn);
            dopFilmStripViewModel.Subscribe(RaiseIsFloatingChanged, x => x.IsFloating);
            activationService.Reloaded += OnActivationServiceReloaded;
            filmStripImagesSelector.LiveReviewChanged += OnLiveReviewChanged;
        }

        private void UnregisterEvents()
        {
            activationService.Reloaded -= OnActivationServiceReloaded;
            filmStripImagesSelector.LiveReviewChanged -= OnLiveReviewChanged;
            selectionManager.PrimarySelectedItemChanged -= PrimarySelectedItemChanged;
            selectionManager.SelectedItemsChanged -= FilmStripSelectionChanged;
            applicationNavigationService.ApplicationNavigationTabChanged -= ApplicationNavigationTabChanged;
            dopFilmStripViewModel.Unsubscribe(RaiseIsFloatingChanged, x => x.IsFloating);
            Settings.Default.Unsubscribe(RaiseInfoVisibleChanged, x => x.FinetuneInfoOn);

            // The grid subscription is only made in ApplicationNavigationTabChanged, so there is
            // nothing to remove if no tab change ever occurred.
            if (fineTuneFrame != null)
            {
                fineTuneFrame.Unsubscribe(RaiseGridVisibleChanged, x => x.IsGridVisible);
            }
        }

        /// <summary>
        /// SelectedItem must already be the new item here, because ModuleStatusViewModel is read
        /// through SelectedItem.
        /// </summary>
        private void RegisterSelectedItemEvents()
        {
            SelectedItem.RatingViewModel.PropertyChanged += OnRatingViewModelPropertyChanged;
            SelectedItem.ExportStatusViewModel.PropertyChanged += OnExportStatusViewModelPropertyChanged;
            ModuleStatusViewModel.PropertyChanged += OnModuleStatusViewModelPropertyChanged;
        }


        /// <summary>
        /// Must run while SelectedItem still points to the old item, before it is cleaned up or
        /// replaced; otherwise the handlers would be removed from the wrong children and stay
        /// attached to the old ones.
        /// </summary>
        private void UnregisterSelectedItemEvents()
        {
            SelectedItem.RatingViewModel.PropertyChanged -= OnRatingViewModelPropertyChanged;
            SelectedItem.ExportStatusViewModel.PropertyChanged -= OnExportStatusViewModelPropertyChanged;
            ModuleStatusViewModel.PropertyChanged -= OnModuleStatusViewModelPropertyChanged;
        }

        private void RaiseIsFloatingChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsFilmStripFloating);
        }

        private void RaiseInfoVisibleChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsInfoVisible);
        }

        private void RaiseGridVisibleChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsGridVisible);
        }

        /// <summary>
        /// On the first call this also hooks the fine-tune grid visibility and builds the palette
        /// menu from service-located parts. Later calls only update CurrentTab because
        /// fineTuneFrame is then non-null.
        /// </summary>
        private void ApplicationNavigationTabChanged(ApplicationNavigationTab newTab)
        {
            CurrentTab = newTab;

            if (fineTuneFrame == null)
            {
                var checker = Services.Helper.ServiceLocator().GetModule<ICorrectionTypeAvailabilityChecker>();
                this.fineTuneFrame = MainWindow.MainWin.FineTuneCtrl;
                this.fineTuneFrame.Subscribe(RaiseGridVisibleChanged, x => x.IsGridVisible);

                var paletteController = Services.Helper.ServiceLocator().GetModule<IPaletteController>();
                var paletteUserCreateCommand = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteUserCreateCommand");
                var paletteToggleAllCommand = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteToggleAllCommand");

                this.PaletteMenu = new PaletteMenuViewModel(paletteController, checker, paletteUserCreateCommand, paletteToggleAllCommand);
                // PaletteMenu has a private setter with no notification, so the change is raised
                // explicitly for bindings that read it as null earlier.
                RaisePropertyChanged(() => PaletteMenu);
            }
        }

        /// <summary>
        /// A change to the multi-item selection can alter every selection-derived property, so all
        /// of them are raised.
        /// </summary>
        private void FilmStripSelectionChanged(object sender, SelectedItemsChangedEventArgs args)
        {
            RaiseProperties();
        }

        /// <summary>
        /// The replacement view model and its three children are built on the thread that raised
        /// the event. A null new primary item leaves newModel null, which clears the selection.
        /// </summary>
        private void PrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            DopItemViewModel newModel = null;

            if (args.NewPrimarySelectedItem != null)
            {
                ExportStatusViewModel exportStatusViewModel = new ExportStatusViewModel(args.NewPrimarySelectedItem, exportStatusService, dispatcherHelper);
                RatingViewModel ratingViewModel = new RatingViewModel(args.NewPrimarySelectedItem, ratingHelper, dispatcherHelper);
                ModuleStatusViewModel moduleStatusViewModel = new ModuleStatusViewModel(args.NewPrimarySelectedItem, downloadCafCommand, dispatcherHelper);
                newModel = new DopItemViewModel(args.NewPrimarySelectedItem,
                                                selectionManager.CurrentList,
                                                null,
                                                exportStatusViewModel,
                                                ratingViewModel,
                                                moduleStatusViewModel,
                                                dispatcherHelper,
                                                noiseCorrectionHelper,
                                                shouldProcessYesCommand,
                                                shouldProcessNoCommand,
                                                shouldProcessMaybeCommand);
            }

            // The swap runs inside the dispatched delegate, so SelectedItem changes only when that
            // delegate runs. Its order is fixed: detach the handlers from the old item, clean it
            // up, assign the new item, attach handlers to it, then raise notifications.
            DispatcherHelper.Instance.DispatchAsync(() =>
            {
                if (SelectedItem != null)
                {
                    UnregisterSelectedItemEvents();
                    SelectedItem.Cleanup();
                }

                if (newModel != null)
                {
                    this.SelectedItem = newModel;
                    RegisterSelectedItemEvents();
                }
                else
                {
                    SelectedItem = null;
                }

                RaiseProperties();
            });
        }

        /// <summary>
        /// Only a Rating change matters here; the property name is taken from an expression so that
        /// it follows a rename of RatingViewModel.Rating.
        /// </summary>
        private void OnRatingViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<RatingViewModel>(x => x.Rating))
            {
                RaisePropertyChanged(() => SelectedItemRating);
            }
        }

        /// <summary>
        /// A Status change only refreshes the output editor list when it reaches ProcessDone, since
        /// processing can produce outputs. A ShouldProcess change refreshes the selected-item
        /// value. The cast assumes the sender is the ExportStatusViewModel this handler was
        /// attached to.
        /// </summary>
        private void OnExportStatusViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ExportStatusViewModel>(x => x.Status))
            {
                if (((ExportStatusViewModel)sender).Status == BatchStatus.ProcessDone)
                {
                    RaisePropertyChanged(() => OutputExternalEditorItems);
                }
            }
            else if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ExportStatusViewModel>(x => x.ShouldProcess))
            {
                RaisePropertyChanged(() => SelectedItemShouldProcess);
            }
        }

        /// <summary>
        /// Any module status property change refreshes the header; the property is named by string
        /// rather than by expression.
        /// </summary>
        private void OnModuleStatusViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ModuleCommandHeader");
        }

        private void OnLiveReviewChanged()
        {
            RaisePropertyChanged(() => IsLiveReviewEnabled);
        }

        /// <summary>
        /// Refreshes every property derived from the selection, including the recomputed editor
        /// lists and the project history.
        /// </summary>
        private void RaiseProperties()
        {
            RaisePropertyChanged(() => CanApplyPreset);
            RaisePropertyChanged(() => InputExternalEditorItems);
            RaisePropertyChanged(() => OutputExternalEditorItems);
            RaisePropertyChanged(() => RecentProjects);
            RaisePropertyChanged(() => CanProcess);
            RaisePropertyChanged(() => HasSelection);
            RaisePropertyChanged(() => SelectedItem);
            RaisePropertyChanged(() => SelectedItemRating);
            RaisePropertyChanged(() => SelectedItemShouldProcess);
            RaisePropertyChanged(() => ModuleStatusViewModel);
            RaisePropertyChanged(() => ModuleCommandHeader);
        }
    }
}
