/*
 * Backs the film strip by mirroring the selection manager's current list into a collection of item
 * view models, shown through a filtered and sorted collection view, and by deriving the header,
 * counter and empty-state texts. When the current list changes, SetDopList detaches the old list,
 * clears the items on the dispatcher and subscribes to the new list. The new list's add and remove
 * notifications become view models that are applied on the dispatcher only while that list is
 * still current. Filter and sorter modules come from the service locator. Filter choices, sort
 * field and direction, floating state and per-icon visibility preferences are read from and
 * written back to the application settings. Icon visibility has three modes per icon and is
 * applied when an item is created, when a preference changes and when the mouse enters or leaves
 * an item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Solvanex.CafManagement;
using Solvanex.Export;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Mvvm.Commands;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.DopCommon.Comparers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.Interfaces.UI.Presets;
using LandeZa.OpticsPro.OctopusClient;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.Services;
using LandeZa.OpticsPro.UI.Export;
using PelveNex;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Interop;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

/// <summary>
/// Exported as a shared part, so the container hands every importer one instance, and all of them
/// observe the same film strip state.
/// </summary>
[ExportModuleType]
[PartCreationPolicy(CreationPolicy.Shared)]
public class DopFilmStripViewModel : ViewModelBase, IDopFilmStripViewModel, ISharedModule
{
    #region Constructor

    /// <summary>
    /// Composition entry point: forwards the imported services and commands to the internal
    /// constructor, adding the application's default settings object and the singleton dispatcher
    /// helper.
    /// </summary>
    [ImportingConstructor]
    public DopFilmStripViewModel(IActivationService activationService, IDopSelectionManager selectionManager,
        IImportPluginsManager pluginsManager, IExportCommandsViewModel exportCommandsViewModel,
        IExportProcessButtonViewModel exportProcessButtonViewModel, IExportStatusService exportStatusService,
        ListBackgroundLoadingService listBackgroundLoadingService, IRatingHelper ratingHelper,
        [Import("DownloadCafCommand", typeof(BaseCommand))] ICommand downloadCafCommand, IPresetsContainer presetsContainerViewModel,
        INoiseCorrectionHelper noiseCorrectionHelper, IDialogHelper dialogHelper,
        [NotNull, Import("ShouldProcessCommandYes")] BaseCommand shouldProcessYesCommand, [NotNull, Import("ShouldProcessCommandNo")] BaseCommand shouldProcessNoCommand,
        [NotNull, Import("ShouldProcessCommandMaybe")] BaseCommand shouldProcessMaybeCommand)
        : this(LandeZa.OpticsPro.Properties.Settings.Default, activationService, selectionManager, pluginsManager, SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance, exportCommandsViewModel,
            exportProcessButtonViewModel, exportStatusService, listBackgroundLoadingService, ratingHelper, downloadCafCommand, presetsContainerViewModel, noiseCorrectionHelper, dialogHelper, shouldProcessYesCommand, shouldProcessNoCommand, shouldProcessMaybeCommand)
    {
    }

    /// <summary>
    /// The order of steps matters. Filters are loaded before the view is built, because the view
    /// receives FilterList and the Filter predicate. Events are registered before the current list
    /// is attached. Preferences and sorters are set up last, and LoadSorters gets the list type, or
    /// null when there is no list, in which case all sorters are kept.
    /// </summary>
    internal DopFilmStripViewModel(
        [NotNull] LandeZa.OpticsPro.Properties.Settings settings,
        [NotNull] IActivationService activationService,
        [NotNull] IDopSelectionManager selectionManager,
        [NotNull] IImportPluginsManager pluginsManager,
        [NotNull] IDispatcherHelper dispatcher,
        [NotNull] IExportCommandsViewModel exportCommandsViewModel,
        [NotNull] IExportProcessButtonViewModel exportProcessButtonViewModel,
        [NotNull] IExportStatusService exportStatusService,
        [NotNull] ListBackgroundLoadingService listBackgroundLoadingService,
        [NotNull] IRatingHelper ratingHelper,
        [NotNull] ICommand downloadCafCommand,
        [NotNull] IPresetsContainer presetsContainer,
        [NotNull] INoiseCorrectionHelper noiseCorrectionHelper,
        [NotNull] IDialogHelper dialogHelper,
        [NotNull] IBaseCommand shouldProcessYesCommand,
        [NotNull] IBaseCommand shouldProcessNoCommand,
        [NotNull] IBaseCommand shouldProcessMaybeCommand)
    {
        this.settings = settings;
        this.activationService = activationService;
        this.selectionManager = selectionManager;
        this.pluginsManager = pluginsManager;
        dispatcherHelper = dispatcher;
        this.downloadCafCommand = downloadCafCommand;
        this.exportCommandsViewModel = exportCommandsViewModel;
        this.exportProcessButtonViewModel = exportProcessButtonViewModel;
        this.exportStatusService = exportStatusService;
        this.listBackgroundLoadingService = listBackgroundLoadingService;
        this.ratingHelper = ratingHelper;
        this.presetsContainer = presetsContainer;
        this.noiseCorrectionHelper = noiseCorrectionHelper;
        this.dialogHelper = dialogHelper;
        this.shouldProcessYesCommand = shouldProcessYesCommand;
        this.shouldProcessNoCommand = shouldProcessNoCommand;
        this.shouldProcessMaybeCommand = shouldProcessMaybeCommand;

        FilterCommand = new RelayCommand(OnFilterChanged);
        SorterCommand = new RelayCommand(OnSorterChanged);

        MouseEnterCommand = new RelayCommand(OnMouseEnterItemExecute);
        MouseLeaveCommand = new RelayCommand(OnMouseLeaveItemExecute);

        LoadFilter();
        RegisterEvents();

        items.CollectionChanged += ImageListCollectionChanged;

        View = new DopListCollectionView(items, dispatcherHelper, FilterList) { Filter = Filter };
        View.CollectionChanged += OnCollectionChanged;

        IDopList newList = this.selectionManager.CurrentList;
        SetDopList(newList);

        InitUserPreferences();
        LoadSorters(newList?.GetType());
    }

    #endregion Constructor

    #region Fields

    /// <summary>
    /// The max lenght of the name label and folder label added
    /// </summary>
    private const int ListNameAndFolderMaximumLength = 30;

    /// <summary>
    /// Holds filter entries and group separators in module order; a checked entry means the items
    /// it matches stay visible.
    /// </summary>
    private readonly ObservableCollection<DopItemFilterViewModel> filterList = new ObservableCollection<DopItemFilterViewModel>();

    private readonly ObservableCollection<DopItemSorterViewModel> sorterList = new ObservableCollection<DopItemSorterViewModel>();

    /// <summary>
    /// Source collection behind View; it is only mutated through the dispatcher, by the add, remove
    /// and clear paths below.
    /// </summary>
    private readonly DopItemObservableCollection items = new DopItemObservableCollection();

    private readonly IExportProcessButtonViewModel exportProcessButtonViewModel;
    private readonly ListBackgroundLoadingService listBackgroundLoadingService;
    /// <summary>
    /// Guards listLoadingStatusOverride, which may be written and read from different threads
    /// through SetLoadingStatusOverride and ListLoading.
    /// </summary>
    private readonly object listLoadingStatusOverrideLock = new object();
    private readonly IExportCommandsViewModel exportCommandsViewModel;
    private readonly IExportStatusService exportStatusService;
    private readonly IDopSelectionManager selectionManager;
    private readonly IImportPluginsManager pluginsManager;
    private readonly IActivationService activationService;
    private readonly IDispatcherHelper dispatcherHelper;
    private readonly ICommand downloadCafCommand;
    private readonly IRatingHelper ratingHelper;
    private readonly LandeZa.OpticsPro.Properties.Settings settings;
    private readonly IPresetsContainer presetsContainer;
    private readonly INoiseCorrectionHelper noiseCorrectionHelper;
    private readonly IDialogHelper dialogHelper;
    private readonly IBaseCommand shouldProcessYesCommand;
    private readonly IBaseCommand shouldProcessNoCommand;
    private readonly IBaseCommand shouldProcessMaybeCommand;

    private bool isFloating;
    /// <summary>
    /// Thumbnail size in pixels; MinWidth and MinHeight derive from it, giving 150 by 182 at this
    /// default.
    /// </summary>
    private double itemSize = 108.0;
    private IDopList dopList;
    private IconDisplayOption nameOption;
    private IconDisplayOption ratingOption;
    private IconDisplayOption stateOption;
    private IconDisplayOption moduleOption;
    private IconDisplayOption shouldProcessOption;
    private IconDisplayOption deleteOption;
    /// <summary>
    /// Remembers the primary selection whose Name change is subscribed, so the subscription can be
    /// removed when the selection moves.
    /// </summary>
    private IDopItem primarySelectedItem;
    /// <summary>
    /// When set, overrides whatever loading status the current list reports; null means no
    /// override.
    /// </summary>
    private ListLoadingStatus? listLoadingStatusOverride;

    private DopItemSorterViewModel selectedSort;
    private DopItemViewModel mouseOverItem;

    #endregion Fields

    #region Events
    /// <summary>
    /// Raised for each item view model that appears in the view's collection notifications as
    /// added, carrying the underlying model item.
    /// </summary>
    public event Action<IDopItem> ViewItemAdded;
    #endregion

    #region Properties

    public IDopListCollectionView View { get; }

    public IDopSelectionManager SelectionManager => selectionManager;

    /// <summary>
    /// Gets the Message (String) to display when there is no image in the current film strip
    /// </summary>
    public string EmptyViewMessage
    {
        // Returns null while anything is visible. Otherwise the message depends on why nothing
        // shows: still loading, a list with no items, items that all fail the filters, or no list
        // at all.
        get
        {
            if (VisibleItemCount > 0)
                return null;
            if (dopList != null)
            {
                if (ListLoading == ListLoadingStatus.Loading)
                {
                    return dopList.Description.LoadingMessage;
                }
                else if (dopList.ItemsCount <= 0)
                {
                    return dopList.Description.EmptyMessage;
                }
                else
                {
                    // The list has items but none passes the active filters.
                    return dopList.Description.FilteredMessage;
                }
            }
            return Resources.FilmStripEmptyMessage;
        }
    }

    public ICommand FilterCommand { get; private set; }

    public ObservableCollection<DopItemFilterViewModel> FilterList => filterList;

    public IExportCommandsViewModel ExportCommandsViewModel => exportCommandsViewModel;

    public IExportProcessButtonViewModel ExportProcessButtonViewModel => exportProcessButtonViewModel;

    public string FloatingMenuItemHeader => !IsFloating
        ? Resources.MenuView_UndockFilmstrip
        : Resources.MenuView_DockFilmstrip;

    /// <summary>
    /// Each access enumerates the selection manager's SelectedItems again; the same holds for the
    /// counts below.
    /// </summary>
    public bool HasSelectedItems => selectionManager.SelectedItems.Any();

    public bool HasMultipleSelectedItems => selectionManager.SelectedItems.Count() > 1;

    public IEnumerable<DopItemViewModel> Items => items;

    /// <summary>
    /// Finds the view model wrapping a given model item, or null when it is not in the film strip
    /// (for example, not yet added on the dispatcher).
    /// </summary>
    public DopItemViewModel FindItem(IDopItem item) => items.FirstOrDefault(x => x.DopItem == item);

    public bool IsCustomFilters
    {
        get
        {
            // True when a visible filter other than the reset entry has been unchecked, meaning
            // the user is hiding some items.
            return filterList == null ? false :
                filterList.Any(filter => !filter.IsChecked && filter.Filter.FilterName != "ResetFilter"
                                                        && filter.IsVisible);
        }
    }

    public bool IsFloating
    {
        get
        {
            return isFloating;
        }

        set
        {
            if (isFloating == value)
            {
                return;
            }

            // The new state is persisted to settings before the field changes. Floating also
            // switches the header between its truncated and full forms, so both texts are
            // re-raised.
            Settings.FSFloating = value;

            isFloating = value;
            RaisePropertyChanged(() => IsFloating);
            RaisePropertyChanged(() => FloatingMenuItemHeader);
            RaisePropertyChanged(() => ListNameAndSelectedImageName);
            RaisePropertyChanged(() => ListNameAndSelectedImageNameToolTip);
        }
    }

    public double MinWidth => itemSize + 42;

    public double MinHeight => itemSize + 74;

    public DopItemViewModel ItemUnderMouse
    {
        get
        {
            return mouseOverItem;
        }

        // For each icon in OnMouseOver mode, hides it on the previously hovered item and shows it
        // on the new one; icons set to AlwaysOn or AlwaysOff are left as UpdateIconsVisibility and
        // the preference handlers set them.
        set
        {
            DopItemViewModel oldItem = mouseOverItem;

            mouseOverItem = value;

            UpdateOptionVisibility(moduleOption, oldItem, (vm, isVisible) =>
            {
                vm.ModuleStatusViewModel.UpdateVisibility(isVisible);
            });
            UpdateOptionVisibility(stateOption, oldItem, (vm, isVisible) =>
            {
                vm.ExportStatusViewModel.UpdateVisibility(isVisible);
            });
            UpdateOptionVisibility(NameOption, oldItem, (vm, isVisible) =>
            {
                vm.IsFileNameVisible = isVisible;
            });
            UpdateOptionVisibility(ratingOption, oldItem, (vm, isVisible) =>
            {
                vm.IsRatingVisible = isVisible;
            });
            UpdateOptionVisibility(shouldProcessOption, oldItem, (vm, isVisible) =>
            {
                vm.IsShouldProcessVisible = isVisible;
            });
            UpdateOptionVisibility(deleteOption, oldItem, (vm, isVisible) =>
            {
                // The delete button also requires the current list to be editable and to allow
                // removal.
                vm.IsDeleteButtonVisible = isVisible && dopList is IEditableDopList editableList && editableList.CanRemove();
            });
        }
    }

    public double ItemSize
    {
        get
        {
            return itemSize;
        }

        set
        {
            itemSize = value;
            RaisePropertyChanged(() => ItemSize);
            RaisePropertyChanged(() => MinWidth);
            RaisePropertyChanged(() => MinHeight);
        }
    }

    public ImageSource ListIcon
    {
        get
        {
            return dopList?.Description.Icon;
        }
    }

    public ListLoadingStatus ListLoading
    {
        get
        {
            // An explicit override wins over the list's own status. It is read under the lock, and
            // the list itself is queried outside it.
            lock (listLoadingStatusOverrideLock)
            {
                if (listLoadingStatusOverride.HasValue)
                {
                    return listLoadingStatusOverride.Value;
                }
            }

            if (dopList is IAsynchronousLoadingList asynchronousLoadingList)
            {
                return asynchronousLoadingList.LoadingStatus;
            }

            // Lists that do not load asynchronously always report None.
            return ListLoadingStatus.None;
        }
    }

    public ICommand MouseEnterCommand { get; private set; }

    public ICommand MouseLeaveCommand { get; private set; }

    public IconDisplayOption NameOption
    {
        get => nameOption;
        // Private setter raises change notification because the view binds to NameOption; the
        // other options are plain fields.
        private set
        {
            nameOption = value;
            RaisePropertyChanged(() => NameOption);
        }
    }

    public string SelectedComparedToAll
    {
        get
        {
            int allItemsCount = items.Count;
            // The bracketed total appears only when filtering hides some items. Example: 3
            // selected, 40 visible and 50 loaded format with 3, 40 and "[50]"; with all 50 visible
            // the third argument is empty.
            string oldValue = VisibleItemCount == allItemsCount ? string.Empty : $"[{allItemsCount}]";
            return string.Format(Resources.FilmStrip_ItemsCount, selectionManager.SelectedItems.Count(), VisibleItemCount, oldValue);
        }
    }

    public string SelectedComparedToAllToolTip
    {
        get
        {
            int allItemsCount = items.Count;
            // Uses the long tooltip with visible and total counts when they differ, and the short
            // one with just the total otherwise.
            return VisibleItemCount != allItemsCount
                ? string.Format(Resources.SummaryContentLongTooTip, selectionManager.SelectedItems.Count(), VisibleItemCount, allItemsCount)
                : string.Format(Resources.SummaryContentShortTooTip, selectionManager.SelectedItems.Count(), allItemsCount);
        }
    }

    public DopItemSorterViewModel SelectedSort
    {
        get
        {
            return selectedSort;
        }

        // The outgoing sorter is unchecked first so only one sorter shows as checked. Only a
        // non-null sorter raises the change and schedules a re-sort.
        set
        {
            if (selectedSort != null)
            {
                selectedSort.IsChecked = false;
            }
            selectedSort = value;
            if (selectedSort != null)
            {
                selectedSort.IsChecked = true;
                RaisePropertyChanged(() => SelectedSort);
                UpdateSortersAsync();
            }
        }
    }

    public int SelectionCount => selectionManager.SelectedItems.Count();

    public ICommand SorterCommand { get; private set; }

    public ObservableCollection<DopItemSorterViewModel> SorterList => sorterList;

    /// <summary>
    /// In floating mode the full untruncated text is returned. Docked, the list name is compacted
    /// to 30 characters and the item name gets whatever is left of a 60-character budget.
    /// </summary>
    public string ListNameAndSelectedImageName
    {
        get
        {
            if (IsFloating)
            {
                return ListNameAndSelectedImageNameToolTip;
            }
            string listName = dopList?.Name ?? string.Empty;
            // The hovered item takes precedence over the primary selection, so hovering previews
            // another item's name in the header.
            IDopItem selectedItem = ItemUnderMouse?.DopItem ?? selectionManager.PrimarySelectedItem;
            string selectedItemName = selectedItem?.Name ?? Resources.QuickPreview_NoImageSelected;

            string toDisplay = dopList != null ? "{0}  ▪  {1}" : "{1}";
            string listNameTruncated = TruncatePath(listName, ListNameAndFolderMaximumLength);
            // Example: a 10-character list name leaves 50 characters for the item name; a list
            // name compacted to its 30 limit leaves 30.
            string selectedItemNameTruncated = TruncatePath(selectedItemName, 60 - listNameTruncated.Length);
            return string.Format(toDisplay, listNameTruncated, selectedItemNameTruncated);
        }
    }

    public string ListNameAndSelectedImageNameToolTip
    {
        get
        {
            string listName = dopList?.Name ?? string.Empty;
            IDopItem selectedItem = ItemUnderMouse?.DopItem ?? selectionManager.PrimarySelectedItem;
            string selectedItemName = selectedItem?.Name ?? Resources.QuickPreview_NoImageSelected;

            string toDisplay = dopList != null ? "{0}  ▪  {1}" : "{1}";

            return string.Format(toDisplay, listName, selectedItemName);
        }
    }

    /// <summary>
    /// Count of the collection view, meaning the items that pass the current filters, not the size
    /// of the source collection.
    /// </summary>
    public int VisibleItemCount => ((ListCollectionView)View).Count;

    private LandeZa.OpticsPro.Properties.Settings Settings => settings;

    #endregion Properties

    #region Methods
    /// <summary>
    /// Cleanup (unregister all events)
    /// </summary>
    public override void Cleanup()
    {
        // Detaches every handler RegisterEvents attached, so settings, selection manager and
        // activation service stop calling into this instance.
        UnregisterEvents();
        base.Cleanup();
    }

    /// <summary>
    /// Pass null to drop the override and fall back to the list's own status. Notifications are
    /// raised outside the lock.
    /// </summary>
    public void SetLoadingStatusOverride(ListLoadingStatus? loadingStatus)
    {
        lock (listLoadingStatusOverrideLock)
        {
            listLoadingStatusOverride = loadingStatus;
        }
        RaisePropertyChanged(() => ListLoading);
        RaisePropertyChanged(() => EmptyViewMessage);
    }

    public void OpenModulesDownloadWindowIfRequired()
    {
        // Only runs when automatic module download is enabled in settings.
        if (Settings.AutoDownloadCAF)
        {
            OpenModulesDownloadWindow();
        }
    }

    /// <summary>
    /// Returns false and leaves the sort unchanged when no loaded sorter has the given field name.
    /// Otherwise the direction is applied before selection, so the scheduled re-sort uses it.
    /// </summary>
    public bool SelectSorter(string fieldName, ListSortDirection direction)
    {
        DopItemSorterViewModel sorter = SorterList.FirstOrDefault(x => x.Sorter.FieldName == fieldName);
        if (sorter != null)
        {
            sorter.Direction = direction;
            SelectedSort = sorter;
        }
        return sorter != null;
    }

    /// <summary>
    /// Init user preferences of the dop item visibility icons
    /// </summary>
    public void InitUserPreferences()
    {
        // Settings store each option as an integer, which ConvertToIconDisplayOption maps to a
        // display mode.
        NameOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailName);
        deleteOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailDelete);
        stateOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailState);
        moduleOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailLandezaModule);
        ratingOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailStars);
        shouldProcessOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailYNP);
    }

    /// <summary>
    /// Switch to Preview tab
    /// </summary>
    public void ShowPreviewTab()
    {
        // Resolves the navigation service on each call and selects the Customize tab.
        var navigationService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IApplicationNavigationService>();
        navigationService.SelectTab(ApplicationNavigationTab.Customize);
    }

    public void ChangeItemEditionMode(DopItemViewModel item)
    {
        // Only the item that is the primary selection becomes editable; when there is no primary
        // selection, every item given is made read-only.
        if (selectionManager.PrimarySelectedItem != null && selectionManager.PrimarySelectedItem == item.DopItem)
        {
            item.IsEditable = true;
        }
        else
        {
            item.IsEditable = false;
        }
    }

    public void UpdateIconsVisibility(DopItemViewModel viewModel)
    {
        // Sets the initial icon state of a new view model. Only AlwaysOn shows an icon here, and
        // OnMouseOver icons start hidden until ItemUnderMouse shows them.
        viewModel.ModuleStatusViewModel.UpdateVisibility(moduleOption == IconDisplayOption.AlwaysOn);
        viewModel.ExportStatusViewModel.UpdateVisibility(stateOption == IconDisplayOption.AlwaysOn);
        viewModel.IsFileNameVisible = NameOption == IconDisplayOption.AlwaysOn;
        viewModel.IsRatingVisible = ratingOption == IconDisplayOption.AlwaysOn;
        viewModel.IsShouldProcessVisible = shouldProcessOption == IconDisplayOption.AlwaysOn;
        viewModel.IsDeleteButtonVisible = deleteOption == IconDisplayOption.AlwaysOn && dopList is IEditableDopList editableList && editableList.CanRemove();
    }

    public void BringToView(IDopItem item)
    {
        // Does nothing when the item has no view model, including a null item or one still waiting
        // to be added on the dispatcher.
        DopItemViewModel itemVm = items.FirstOrDefault(x => x.DopItem == item);
        if (itemVm != null)
        {
            View.BringItemToView(itemVm);
        }
    }

    public void ScrollToPrimarySelectedItem()
    {
        BringToView(selectionManager.PrimarySelectedItem);
    }

    internal void LoadSorters(Type listType)
    {
        // Keeps the current sorter so its field and direction can be carried over to the rebuilt
        // list. Clearing SelectedSort also makes the later OnSorterChanged call select the sorter
        // rather than toggle its direction.
        DopItemSorterViewModel previousSorter = SelectedSort;
        sorterList.Clear();
        SelectedSort = null;
        IEnumerable<Lazy<IDopItemSorter, IDopItemSorterMetadata>> modules = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetLazyModules<IDopItemSorter, IDopItemSorterMetadata>();
        IEnumerable<Lazy<IDopItemSorter, IDopItemSorterMetadata>> sortedModules = modules.OrderBy(sorter => sorter.Metadata.Order);

        var orderedVm = new List<Tuple<DopItemSorterViewModel, IDopItemSorterMetadata>>();
        foreach (var sorterExport in sortedModules)
        {
            try
            {
                // With a known list type, sorters whose AppliesTo interface the list type does not
                // implement are skipped.
                if (listType != null && listType.GetInterface(sorterExport.Metadata.AppliesTo.FullName) == null)
                {
                    continue;
                }
                // Reading Value creates the sorter module; an InvalidOperationException there is
                // logged and that sorter is left out.
                var viewModel = new DopItemSorterViewModel(sorterExport.Value);
                orderedVm.Add(new Tuple<DopItemSorterViewModel, IDopItemSorterMetadata>(viewModel, sorterExport.Metadata));
                Log.Helper.OpticsPro().Trace("Loaded '{0}' sorter", viewModel.Sorter.DisplayName);
            }
            catch (System.InvalidOperationException e)
            {
                Log.Helper.OpticsPro().Error(e, "Error while loading Sorter");
            }
        }

        orderedVm.Select(t => t.Item1).ForEach(sorterList.Add);

        // Selection falls through three choices: the previous sorter's field with its direction,
        // then the sorter and direction saved in settings, then the sorter whose metadata marks it
        // as default.
        if (previousSorter != null)
        {
            ListSortDirection direction = previousSorter.Direction;
            previousSorter = orderedVm.Where(s => s.Item1.Sorter.FieldName == previousSorter.Sorter.FieldName).Select(s => s.Item1).FirstOrDefault();
            if (previousSorter != null)
            {
                previousSorter.Direction = direction;
                OnSorterChanged(previousSorter);
                return;
            }
        }

        previousSorter = orderedVm.Where(s => s.Item1.Sorter.FieldName == Settings.FSSorter).Select(s => s.Item1).FirstOrDefault();
        if (previousSorter != null)
        {
            previousSorter.Direction = Settings.FSSortDirection;
            OnSorterChanged(previousSorter);
            return;
        }

        previousSorter = orderedVm.Where(s => s.Item2.IsDefaultSorter).Select(s => s.Item1).FirstOrDefault();
        if (previousSorter != null)
        {
            OnSorterChanged(previousSorter);
        }
    }

    private void RegisterEvents()
    {
        // Each preference has its own handler bound to one settings property; UnregisterEvents
        // must remove exactly these pairs.
        Settings.Subscribe(SettingsShowThumbnailNameChanged, x => x.PrefsShowThumbnailName);
        Settings.Subscribe(SettingsShowThumbnailDeleteChanged, x => x.PrefsShowThumbnailDelete);
        Settings.Subscribe(SettingsShowThumbnailStateChanged, x => x.PrefsShowThumbnailState);
        Settings.Subscribe(SettingsShowThumbnailLandezaModuleChanged, x => x.PrefsShowThumbnailLandezaModule);
        Settings.Subscribe(SettingsShowThumbnailStarsChanged, x => x.PrefsShowThumbnailStars);
        Settings.Subscribe(SettingsShowThumbnailYnpChanged, x => x.PrefsShowThumbnailYNP);
        selectionManager.PrimarySelectedItemChanged += OnPrimarySelectedItemChanged;
        // Selection changes are marshalled to the dispatcher by the handler, since the counters
        // they refresh are bound to the UI.
        selectionManager.SelectedItemsChanged += OnSelectedItemsChangedAsync;
        activationService.Reloaded += OnActivationServiceReloaded;
        selectionManager.CurrentListChanged += SelectionManagerCurrentListChanged;
    }

    private void UnregisterEvents()
    {
        Settings.Unsubscribe(SettingsShowThumbnailNameChanged, x => x.PrefsShowThumbnailName);
        Settings.Unsubscribe(SettingsShowThumbnailDeleteChanged, x => x.PrefsShowThumbnailDelete);
        Settings.Unsubscribe(SettingsShowThumbnailStateChanged, x => x.PrefsShowThumbnailState);
        Settings.Unsubscribe(SettingsShowThumbnailLandezaModuleChanged, x => x.PrefsShowThumbnailLandezaModule);
        Settings.Unsubscribe(SettingsShowThumbnailStarsChanged, x => x.PrefsShowThumbnailStars);
        Settings.Unsubscribe(SettingsShowThumbnailYnpChanged, x => x.PrefsShowThumbnailYNP);
        selectionManager.PrimarySelectedItemChanged -= OnPrimarySelectedItemChanged;
        selectionManager.SelectedItemsChanged -= OnSelectedItemsChangedAsync;
        activationService.Reloaded -= OnActivationServiceReloaded;
        selectionManager.CurrentListChanged -= SelectionManagerCurrentListChanged;
    }

    private void UpdateSortersAsync()
    {
        // Defers re-sorting to the dispatcher at Normal priority, so several changes in quick
        // succession each queue a sort instead of running inline.
        dispatcherHelper.DispatchAsync(UpdateSorters, DispatcherPriority.Normal, false);
    }

    /// <summary>
    /// Does nothing when no sorter is selected, and only applies to a DopListCollectionView.
    /// </summary>
    private void UpdateSorters()
    {
        if (SelectedSort == null)
        {
            return;
        }

        if (View is DopListCollectionView listView)
        {
            // Builds the comparison chain: the selected field first, then Name ascending as a tie
            // breaker (unless Name is already the primary key), then virtual copy index and
            // creation date. Example: sorting by rating descending compares rating, then name,
            // then copy index, then date.
            IList<Tuple<string, ListSortDirection>> sorting = new List<Tuple<string, ListSortDirection>>();
            sorting.Add(new Tuple<string, ListSortDirection>(SelectedSort.Sorter.FieldName, SelectedSort.Direction));
            if (SelectedSort.Sorter.FieldName != "Name")
            {
                sorting.Add(new Tuple<string, ListSortDirection>("Name", ListSortDirection.Ascending));
            }
            sorting.Add(new Tuple<string, ListSortDirection>("VirtualCopyIndexToSort", ListSortDirection.Ascending));
            sorting.Add(new Tuple<string, ListSortDirection>("CreationDate", ListSortDirection.Ascending));

            var multiComparer = new MultiComparer();
            foreach (Tuple<string, ListSortDirection> tuple in sorting)
            {
                // Each key gets a natural-order comparer, added to the multi comparer in chain
                // order.
                multiComparer.AddComparer(new NaturalSortComparer<DopItemViewModel>(tuple.Item1, tuple.Item2));
            }
            listView.CustomSort = multiComparer;
            // The view receives the same field names as the comparer.
            listView.SetSortProperties(sorting.Select(x => x.Item1));
        }
    }

    private void OnSelectedItemsChangedAsync(object sender, SelectedItemsChangedEventArgs args)
    {
        dispatcherHelper.DispatchAsync(() =>
        {
            OnSelectedItemsChanged(args);
        },
        DispatcherPriority.Background, true);
    }

    private void OnSelectedItemsChanged(SelectedItemsChangedEventArgs args)
    {
        RaisePropertyChanged(() => SelectedComparedToAll);
        RaisePropertyChanged(() => SelectedComparedToAllToolTip);
        RaisePropertyChanged(() => HasSelectedItems);
        RaisePropertyChanged(() => SelectionCount);
    }

    /// <summary>
    /// The view's own notifications reflect filtering, so counts and empty message are refreshed
    /// here.
    /// </summary>
    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
        RaisePropertyChanged(() => VisibleItemCount);
        RaisePropertyChanged(() => EmptyViewMessage);
        RaisePropertyChanged(() => SelectedComparedToAll);
        RaisePropertyChanged(() => SelectedComparedToAllToolTip);

        // Only additions are forwarded to ViewItemAdded, one call per added item.
        if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add)
        {
            foreach (DopItemViewModel dopItemViewModel in notifyCollectionChangedEventArgs.NewItems)
            {
                RaiseViewItemAdded(dopItemViewModel.DopItem);
            }
        }
    }

    private void RaiseViewItemAdded(IDopItem dopItem)
    {
        ViewItemAdded?.Invoke(dopItem);
    }

    /// <summary>
    /// Maps the stored preference: 0 gives AlwaysOn, 1 gives AlwaysOff, 2 gives OnMouseOver, and
    /// any other value falls back to AlwaysOff.
    /// </summary>
    private IconDisplayOption ConvertToIconDisplayOption(int value)
    {
        var option = IconDisplayOption.AlwaysOff;
        switch (value)
        {
            case 0:
                option = IconDisplayOption.AlwaysOn;
                break;
            case 1:
                option = IconDisplayOption.AlwaysOff;
                break;
            case 2:
                option = IconDisplayOption.OnMouseOver;
                break;
        }
        return option;
    }

    private string TruncatePath(string path, int length)
    {
        // The builder's capacity is one more than the requested length, leaving room for the
        // terminator that PathCompactPathEx writes along with the shortened text.
        var sb = new StringBuilder(length + 1);
        Shlwapi.PathCompactPathEx(sb, path, length, 0);
        return sb.ToString();
    }

    private void DopListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Ignores late notifications from a list that has already been replaced.
        if (sender != dopList)
            return;

        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                foreach (IDopItem dopItem in e.NewItems)
                {
                    // View models are created here on the notifying thread and only inserted later
                    // on the dispatcher, with the source list passed along so stale additions can
                    // be dropped.
                    AddDopItemToListAsync(dopItem, sender as IDopList);
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                foreach (IDopItem dopItem in e.OldItems)
                {
                    RemoveDopItemFromListAsync(dopItem);
                }
                break;
            case NotifyCollectionChangedAction.Reset:
                // A reset empties the film strip synchronously on the dispatcher; Move and Replace
                // actions are not handled.
                dispatcherHelper.DispatchSync(() => items.Clear(), DispatcherPriority.Normal);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The source collection's size feeds the bracketed total, so the summary texts are refreshed.
    /// </summary>
    private void ImageListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RaisePropertyChanged(() => SelectedComparedToAll);
        RaisePropertyChanged(() => SelectedComparedToAllToolTip);
    }

    private void ItemNameChangedHandler(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(() => ListNameAndSelectedImageName);
        RaisePropertyChanged(() => ListNameAndSelectedImageNameToolTip);
    }

    private void LoadFilter()
    {
        IEnumerable<Lazy<IDopItemFilter, IDopItemFilterMetadata>> modules = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetLazyModules<IDopItemFilter, IDopItemFilterMetadata>();
        IEnumerable<Lazy<IDopItemFilter, IDopItemFilterMetadata>> sortedModules = modules.OrderBy(filter => filter.Metadata.Order);

        // Settings hold the names of filters the user unchecked; a null collection means none were
        // unchecked.
        StringCollection checkedFilters = Settings.FS_Filters;

        foreach (var filterExport in sortedModules)
        {
            // A filter that begins a group is preceded by a separator entry in the menu.
            if (filterExport.Value.BeginGroup)
            {
                filterList.Add(new DopItemFilterSeparatorViewModel(filterExport.Value));
            }
            var filterViewModel = new DopItemFilterViewModel(filterExport.Value);
            // A filter starts checked only when it is enabled and its name is not in the saved
            // unchecked list.
            filterViewModel.IsChecked = filterViewModel.Filter.Enabled && (checkedFilters == null || !checkedFilters.Contains(filterViewModel.Filter.FilterName));
            filterList.Add(filterViewModel);
        }
    }

    private void OnFilterChanged(object parameter)
    {
        // The reset entry restores each filter to its Enabled default and clears the saved list.
        // Any other parameter persists the names of the currently unchecked filters.
        if (parameter is string param && !String.IsNullOrEmpty(param) && param == "ResetFilter")
        {
            foreach (DopItemFilterViewModel filterViewModel in FilterList)
            {
                if (filterViewModel.Filter != null)
                {
                    filterViewModel.IsChecked = filterViewModel.Filter.Enabled;
                }
            }
            Settings.FS_Filters = null;
        }
        else
        {
            var checkedFilterCollection = new StringCollection();
            checkedFilterCollection.AddRange(FilterList.Where(filter => !filter.IsChecked && filter.Filter != null)
                .Select(filter => filter.Filter.FilterName).ToArray());
            Settings.FS_Filters = checkedFilterCollection;
        }
        RaisePropertyChanged(() => IsCustomFilters);
        // Re-runs Filter over all items so the new choices take effect immediately.
        View.Refresh();
    }

    private bool Filter(object item)
    {
        // An item stays visible unless some unchecked filter matches it. Entries without a filter
        // and checked entries never hide anything, and a null item is always hidden.
        return item != null && FilterList.All(dopItemFilter => dopItemFilter.Filter == null || dopItemFilter.IsChecked || !dopItemFilter.Filter.Filter(item));
    }

    private void OnPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
    {
        // The subscription swap happens on the dispatcher, so the Name handler moves from the old
        // primary item to the new one before the header texts are refreshed.
        dispatcherHelper.DispatchAsync(() =>
        {
            if (primarySelectedItem != null)
            {
                primarySelectedItem.Unsubscribe(ItemNameChangedHandler, a => a.Name);
            }

            primarySelectedItem = args.NewPrimarySelectedItem;
            if (args.NewPrimarySelectedItem != null)
            {
                args.NewPrimarySelectedItem.Subscribe(ItemNameChangedHandler, a => a.Name);
            }

            RaisePropertyChanged(() => ListNameAndSelectedImageName);
            RaisePropertyChanged(() => ListNameAndSelectedImageNameToolTip);
        },
            DispatcherPriority.Normal, false);
    }

    private void OnSorterChanged(object parameter)
    {
        // Choosing the current sorter again toggles its direction. Choosing another sorter selects
        // it with its existing direction, and a non-sorter parameter just reapplies the current
        // sort.
        if (parameter is DopItemSorterViewModel sorter)
        {
            DopItemSorterViewModel previous = SelectedSort;
            if (previous == sorter)
            {
                sorter.Direction = sorter.Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                UpdateSortersAsync();
            }
            else
            {
                SelectedSort = sorter;
            }
        }
        else
        {
            UpdateSortersAsync();
        }
    }

    private void OnMouseEnterItemExecute(object obj)
    {
        if (obj is DopItemViewModel dopItem)
        {
            ItemUnderMouse = dopItem;

            RaisePropertyChanged(() => ListNameAndSelectedImageName);
            RaisePropertyChanged(() => ListNameAndSelectedImageNameToolTip);
        }
    }

    private void OnMouseLeaveItemExecute(object obj)
    {
        ItemUnderMouse = null;

        RaisePropertyChanged(() => ListNameAndSelectedImageName);
        RaisePropertyChanged(() => ListNameAndSelectedImageNameToolTip);
    }

    private void SelectionManagerCurrentListChanged(object sender, CurrentListChangedEventArgs args)
    {
        // The list types before and after the switch are compared, because the set of applicable
        // sorters depends on the list type.
        Type oldListType = null;
        var list = dopList;
        if (list != null)
        {
            oldListType = list.GetType();
        }
        SetDopList(args.CurrentList);
        Type newListType = null;
        if (args.CurrentList != null)
        {
            newListType = args.CurrentList.GetType();
        }

        // Sorters are rebuilt only when the list type changes; the same type, including no list
        // before and after, just re-sorts the new items.
        if (oldListType != newListType)
        {
            LoadSorters(newListType);
        }
        else
        {
            UpdateSortersAsync();
        }
    }

    private void SetDopList(IDopList newList)
    {
        // Detaches from the outgoing list first and cancels its background loading, so it no
        // longer feeds items or status changes into this view model.
        if (dopList != null)
        {
            if (dopList is IAsynchronousLoadingList asynchronousLoadingList)
            {
                listBackgroundLoadingService.CancelBackgroundLoading(asynchronousLoadingList);
                asynchronousLoadingList.LoadingStatusChanged -= OnLoadingStatusChanged;
            }
            dopList.CollectionChanged -= DopListCollectionChanged;
            dopList.PropertyChanged -= DopListPropertyChanged;
        }

        // Existing item view models are cleaned up before the collection is cleared below.
        foreach (DopItemViewModel viewModel in items.Reverse())
        {
            viewModel.Cleanup();
        }

        // The field is switched before the clear, so queued additions that target the old list
        // fail AddDopItemToList's check and are dropped.
        dopList = newList;

        dispatcherHelper.DispatchSync(() => items.Clear(), DispatcherPriority.Normal);

        if (dopList != null)
        {
            dopList.CollectionChanged += DopListCollectionChanged;
            dopList.PropertyChanged += DopListPropertyChanged;

            // Asynchronously loading lists are handed to the background loading service; their
            // items then arrive through DopListCollectionChanged.
            if (dopList is IAsynchronousLoadingList asynchronousLoadingList)
            {
                asynchronousLoadingList.LoadingStatusChanged += OnLoadingStatusChanged;
                listBackgroundLoadingService.RequestBackgroundLoading(asynchronousLoadingList);
            }
        }

        RaisePropertyChanged(() => ListNameAndSelectedImageName);
        RaisePropertyChanged(() => ListNameAndSelectedImageNameToolTip);
        RaisePropertyChanged(() => ListIcon);
        RaisePropertyChanged(() => SelectedComparedToAll);
        RaisePropertyChanged(() => SelectedComparedToAllToolTip);
        RaisePropertyChanged(() => ListLoading);
        RaisePropertyChanged(() => EmptyViewMessage);
    }

    private void OnLoadingStatusChanged(IAsynchronousLoadingList list)
    {
        // Status bindings are refreshed synchronously on the dispatcher before the download check.
        dispatcherHelper.DispatchSync(() =>
        {
            RaisePropertyChanged(() => ListLoading);
            RaisePropertyChanged(() => EmptyViewMessage);
        }, DispatcherPriority.Normal);
        // Once loading has left the Loading state, the module download check runs on a separate
        // task.
        if (dopList != null && list.LoadingStatus != ListLoadingStatus.Loading)
        {
            // start downloading module in the background
            Task.Factory.StartNew(new Action(OpenModulesDownloadWindowIfRequired));
        }
    }

    private void OnActivationServiceReloaded()
    {
        // Each item refreshes its noise removal state after the activation service reloads.
        Items.ForEach(x => x.UpdateNoiseRemovalState());
        RaisePropertyChanged(() => IsCustomFilters);
    }

    /// <summary>
    /// Async void, started from a background task. It returns early without a list or when the list
    /// is an Entity Framework object detached from its context.
    /// </summary>
    private async void OpenModulesDownloadWindow()
    {
        if (dopList == null)
        {
            return;
        }
        var entityObject = dopList as EntityObject;
        if (entityObject != null && entityObject.EntityState == EntityState.Detached)
        {
            return;
        }

        IEnumerable<IDopItem> dopItems = dopList.Items;
        ICollection<BodyType> bodies;
        ICollection<string> cafIdsFull;
        // Stops when the module installer reports it could not build the lists; the dialog only
        // opens when both bodies and module ids were found.
        if (!ModuleInstaller.BuildCafIdList(dopItems, out bodies, out cafIdsFull))
        {
            return;
        }
        if (bodies.Count > 0 && cafIdsFull.Count > 0)
        {
            await dialogHelper.ShowDialog(() => ModuleInstaller.BuildModuleInstaller(dopItems, bodies, cafIdsFull, CafInstallOrigin.Filmstrip));
        }
    }

    private void DopListPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only a name change affects the header texts.
        if (e.PropertyName == nameof(IDopList.Name))
        {
            RaisePropertyChanged(() => ListNameAndSelectedImageName);
            RaisePropertyChanged(() => ListNameAndSelectedImageNameToolTip);
        }
    }

    private DopItemViewModel CreateDopItemViewModel(IDopItem dopItem)
    {
        var statusViewModel = new ExportStatusViewModel(dopItem, exportStatusService, dispatcherHelper);
        // The rating view model is given the singleton dispatcher helper rather than the injected
        // one.
        var ratingViewModel = new RatingViewModel(dopItem, ratingHelper, SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance);
        var contextMenuViewModel = new DopItemContextMenuViewModel(selectionManager, pluginsManager, exportCommandsViewModel,
                                                                   statusViewModel, ratingViewModel, dispatcherHelper, dopItem, presetsContainer, DopItemContextMenuOrigin.Filmstrip);
        statusViewModel = new ExportStatusViewModel(dopItem, exportStatusService, dispatcherHelper);
        var moduleViewModel = new ModuleStatusViewModel(dopItem, downloadCafCommand, dispatcherHelper);

        // The item view model is tied to the selection manager's current list at creation time.
        return new DopItemViewModel(dopItem, selectionManager.CurrentList, contextMenuViewModel, statusViewModel, ratingViewModel, moduleViewModel, dispatcherHelper, noiseCorrectionHelper, shouldProcessYesCommand, shouldProcessNoCommand, shouldProcessMaybeCommand);
    }

    private void AddDopItemToListAsync(IDopItem dopItem, IDopList targetDopList)
    {
        // A failure to build the view model is logged at debug level, and that item is left out of
        // the film strip.
        try
        {
            DopItemViewModel viewModel = CreateDopItemViewModel(dopItem);
            UpdateIconsVisibility(viewModel);
            dispatcherHelper.DispatchAsync(() => AddDopItemToList(viewModel, targetDopList), DispatcherPriority.Normal, false);
        }
        catch (Exception ex)
        {
            Log.Helper.OpticsPro().Debug(ex, @"DopItemViewModel could not be created properly");
        }
    }

    private void AddDopItemToList(DopItemViewModel viewModel, IDopList targetDopList)
    {
        // Adds only when the list that produced the item is still the current one.
        if (dopList == targetDopList)
        {
            items.Add(viewModel);
        }
    }

    private void RemoveDopItemFromListAsync(IDopItem dopItem)
    {
        dispatcherHelper.DispatchAsync(() => RemoveDopItemFromList(dopItem), DispatcherPriority.Normal, false);
    }

    /// <summary>
    /// Removal is a no-op when the item has no view model, for example after the collection was
    /// cleared by a list switch. Otherwise the view model is removed first and then cleaned up.
    /// </summary>
    private void RemoveDopItemFromList(IDopItem dopItem)
    {
        DopItemViewModel item = FindItem(dopItem);
        if (item != null)
        {
            items.Remove(item);
            item.Cleanup();
        }
    }

    #region Preferences event

    private void SettingsShowThumbnailNameChanged(object sender, PropertyChangedEventArgs e)
    {
        NameOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailName);
        // Applies the new mode to every item: only AlwaysOn shows names, and OnMouseOver leaves
        // them hidden until hover.
        items.ForEach(x => x.IsFileNameVisible = NameOption == IconDisplayOption.AlwaysOn);
    }

    private void SettingsShowThumbnailDeleteChanged(object sender, PropertyChangedEventArgs e)
    {
        deleteOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailDelete);
        // The delete button also needs an editable list that allows removal, as in
        // UpdateIconsVisibility.
        items.ForEach(x => x.IsDeleteButtonVisible = deleteOption == IconDisplayOption.AlwaysOn && dopList is IEditableDopList editableList && editableList.CanRemove());
    }

    private void SettingsShowThumbnailStateChanged(object sender, PropertyChangedEventArgs e)
    {
        stateOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailState);
        items.ForEach(x => x.ExportStatusViewModel.UpdateVisibility(stateOption == IconDisplayOption.AlwaysOn));
    }

    private void SettingsShowThumbnailLandezaModuleChanged(object sender, PropertyChangedEventArgs e)
    {
        moduleOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailLandezaModule);
        items.ForEach(x => x.ModuleStatusViewModel.UpdateVisibility(moduleOption == IconDisplayOption.AlwaysOn));
    }

    private void SettingsShowThumbnailStarsChanged(object sender, PropertyChangedEventArgs e)
    {
        ratingOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailStars);
        items.ForEach(x => x.IsRatingVisible = ratingOption == IconDisplayOption.AlwaysOn);
        // Besides updating the icons, re-raises IsCustomFilters and re-runs the filter predicate
        // over all items.
        RaisePropertyChanged("IsCustomFilters");
        View.Refresh();
    }

    private void SettingsShowThumbnailYnpChanged(object sender, PropertyChangedEventArgs e)
    {
        shouldProcessOption = ConvertToIconDisplayOption(Settings.PrefsShowThumbnailYNP);
        items.ForEach(x => x.IsShouldProcessVisible = shouldProcessOption == IconDisplayOption.AlwaysOn);
        RaisePropertyChanged("IsCustomFilters");
        View.Refresh();
    }

    /// <summary>
    /// Only acts in OnMouseOver mode. Example: with the name shown on hover, moving from item A to
    /// item B hides A's name and shows B's; leaving B (new item null) hides B's only.
    /// </summary>
    private void UpdateOptionVisibility(IconDisplayOption option, DopItemViewModel oldViewModel, Action<DopItemViewModel, bool> updatePropertyAction)
    {
        if (option == IconDisplayOption.OnMouseOver)
        {
            if (oldViewModel != mouseOverItem && oldViewModel != null)
            {
                updatePropertyAction(oldViewModel, false);
            }
            if (mouseOverItem != null)
            {
                updatePropertyAction(mouseOverItem, true);
            }
        }
    }

    #endregion

    #endregion Methods
}
