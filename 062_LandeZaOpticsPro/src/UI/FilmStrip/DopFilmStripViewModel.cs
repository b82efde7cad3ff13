using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LandeZa.OpticsPro.Export;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.OctopusClient;
using LandeZa.OpticsPro.PluginBase.Import;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.Services;
using LandeZa.OpticsPro.UI.Commands;
using PelveNex.CorrectionEngine;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interop;
using PelveNex.Threading;
using Solvanex.UI.Commands;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    using Services = PelveNex.Extensibility.Services;

    public class DopFilmStripViewModel : ViewModelBase
    {
        public DopFilmStripViewModel()
        {
            // Shows the current primary selection, or the placeholder text when nothing is
            // selected.
            TruncatedSelectedImageName = selectionManager.PrimarySelectedItem != null ? selectionManager.PrimarySelectedItem.Name : Resources.QuickPreview_NoImageSelected;
            selectionManager.PrimarySelectedItemChanged += OnPrimarySelectedItemChanged;
            FilterCommand = new RelayCommand(OnFilterChanged);
            SorterCommand = new RelayCommand(OnSorterChanged);
            ProcessCommand = new RelayCommand(OnProcessImage, CanExecuteIfHasItems);
            openInputItemsWithCommand = new RelayCommand(OpenInputItemsWith,
                // Check that at least one item is an IDopInputItem.
                o => selectedList.Select(item => item.DopItem).OfType<IDopInputItem>().Any());
            openOutputItemsWithCommand = new RelayCommand(OpenOutputItemsWith,
                // Check that at least one item of the IDopInputItems has an output.
                o => selectedList.Select(item => item.DopItem).OfType<IDopInputItem>().Any(item => item.OutputItems.Any()));
            this.ApplyPresetCommand = new RelayCommand(this.OnApplyPresetCommandExecute, this.CanExecuteIfCanBeProcessed);

            LoadFilter();
            LoadExporters();
            itemsToLoad.QueueEmptied += ItemsToLoadQueueEmptied;
            selectionManager.CurrentListChanged += SelectionManagerCurrentListChanged;
            imageList.CollectionChanged += ImageListCollectionChanged;
            // Attaches the current list; the event handlers above are wired first so that the
            // initial load is reported.
            SetDopList(selectionManager.CurrentList);
            UpdateUserPreferences();
        }

        /// <summary>
        /// Event raised when the filter changes.
        /// </summary>
        public event EventHandler FilterChanged;

        /// <summary>
        /// Event raised when the sorter changes.
        /// </summary>
        public event EventHandler SorterChanged;

        /// <summary>
        /// event raised when need refresh list
        /// </summary>
        public event EventHandler RefreshCollectionView;

        /// <summary>
        /// Gets the command applying a preset.
        /// </summary>
        public ICommand ApplyPresetCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating the visibility of the delete icon.
        /// </summary>
        public IconDisplayOption DeleteOption
        {
            get
            {
                return this.deleteOption;
            }

            set
            {
                this.deleteOption = value;
                this.RaisePropertyChanged(() => DeleteOption);
            }
        }

        /// <summary>
        /// Gets the FilterCommand. Called by the filtering checkboxes to tell the film strip something has changed in the filtering list
        /// </summary>
        public ICommand FilterCommand { get; private set; }

        /// <summary>
        /// Gets the filter list.
        /// </summary>
        public ObservableCollection<DopItemFilterViewModel> FilterList
        {
            get
            {
                return filterList;
            }
        }

        /// <summary>
        /// Gets the loaded and viewable exporters
        /// </summary>
        public ObservableCollection<ExporterViewModel> ExporterList
        {
            get
            {
                return exporterList;
            }
        }

        /// <summary>
        /// Define floating menu item header
        /// </summary>
        public string FloatingMenuItemHeader
        {
            get
            {
                return IsFloating ? Resources.MenuView_DockFilmstrip : Resources.MenuView_UndockFilmstrip;
            }
        }

        /// <summary>
        /// Plug the selected item to the interface.
        /// </summary>
        public bool HasSelectedItems
        {
            get
            {
                return selectedList.Count > 0;
            }
        }

        /// <summary>
        /// Gets the image list.
        /// </summary>
        public ObservableCollection<DopItemViewModel> ImageList
        {
            get
            {
                return imageList;
            }
        }

        /// <summary>
        /// Returns the list of paths of last imported projects. 
        /// </summary>
        public IEnumerable<ImportHistoryItem> RecentProjects
        {
            get
            {
                var importPluginsManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ImportPluginsManager>();
                // The five most recent entries of the project list history.
                return importPluginsManager.GetHistory("dopprojectlist", 5);
            }
        }

        /// <summary>
        /// Gets the input external editor items that can be applied to the selection.
        /// </summary>
        public ObservableCollection<ExternalEditorItem> InputExternalEditorItems
        {
            get
            {
                ObservableCollection<ExternalEditorItem> items = new ObservableCollection<ExternalEditorItem>();
                // Menu entries are offered only when the selection holds at least one input item.
                IEnumerable<IDopItem> itemsToOpenWith = selectedList.Select(item => item.DopItem).OfType<IDopInputItem>().ToList();
                if (itemsToOpenWith.Any())
                {
                    items.Add(ExternalEditorItem.BrowseItem);
                    foreach (var editor in ExternalEditor.Editors)
                    {
                        items.Add(new ExternalEditorItem(editor));
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// gets a boolean indicating if one filter at least has unchecked
        /// </summary>
        public bool IsCustomFilters
        {
            get
            {
                if (this.filterList != null)
                    return this.filterList.Any(filter => (filter.IsChecked == false) && (filter.Filter.FilterName != "ResetFilter"));

                return false;
            }
        }

        /// <summary>
        /// Gets a bool indicating if the filmstrip is floating or not.
        /// </summary>
        public bool IsFloating
        {
            get
            {
                return this.isFloating;
            }

            set
            {
                if (this.isFloating != value)
                {
                    // Saved at once, so the docked or floating state is restored at the next
                    // start.
                    Settings.Default.FSFloating = value;
                    this.isFloating = value;
                    this.RaisePropertyChanged(() => IsFloating);
                    this.RaisePropertyChanged(() => FloatingMenuItemHeader);
                }
            }
        }

        /// <summary>
        /// Gets the item size.
        /// </summary>
        public double ItemSize
        {
            get
            {
                return this.itemSize;
            }

            set
            {
                this.itemSize = value;
                this.RaisePropertyChanged(() => ItemSize);
            }
        }

        /// <summary>
        /// Gets the Icon corresponding to the type of dop list.
        /// </summary>
        public ImageSource ListIcon
        {
            get
            {
                return (this.dopList != null) ? this.dopList.ListIcon : null;
            }
        }

        /// <summary>
        /// Loading status of the list currently being displayed.  Used in order to display the waiting bee.
        /// </summary>
        /// <param name="loadingStatus">Overridden value</param>
        public void SetLoadingStatusOverride(ListLoadingStatus? loadingStatus)
        {
            lock (listLoadingStatusOverrideLock)
            {
                listLoadingStatusOverride = loadingStatus;
            }
            this.RaisePropertyChanged(() => ListLoading);
        }

        /// <summary>
        /// Loading status of the list currently being displayed.  Used in order to display the waiting bee.
        /// </summary>
        public ListLoadingStatus ListLoading
        {
            get
            {
                lock (listLoadingStatusOverrideLock)
                {
                    // A set override takes precedence over the real state of the list until it is
                    // cleared with null.
                    if (listLoadingStatusOverride != null)
                    {
                        return (ListLoadingStatus)(listLoadingStatusOverride);
                    }
                }
                IAsynchronousLoadingList list = dopList as IAsynchronousLoadingList;
                if (list != null)
                {
                    // An unloaded list already queued for background loading is shown as loading,
                    // so the indicator appears before loading starts.
                    if (list.LoadingStatus == ListLoadingStatus.Unloaded)
                    {
                        return list.BackgroundLoadingRequested ? ListLoadingStatus.Loading : ListLoadingStatus.Unloaded;
                    }

                    return list.LoadingStatus;
                }

                // Lists loaded by this view model count as loading while the queue holds or runs a
                // job.
                return this.itemsToLoad.InProcessOrAwaitingJobs > 0 ?
                    ListLoadingStatus.Loading : ListLoadingStatus.Unloaded;
            }
        }

        /// <summary>
        /// Gets the tooltip of the list name.
        /// </summary>
        public string ListToolTip
        {
            get
            {
                return this.listToolTip;
            }

            private set
            {
                // An empty string is stored as null so that no empty tooltip is shown.
                if (value == string.Empty)
                    this.listToolTip = null;
                else
                    this.listToolTip = value;
                this.RaisePropertyChanged(() => ListToolTip);
            }
        }

        /// <summary>
        /// Gets a value indicating the visibility of the Landeza Module icon.
        /// </summary>
        public IconDisplayOption ModuleOption
        {
            get
            {
                return this.moduleOption;
            }

            set
            {
                this.moduleOption = value;
                this.RaisePropertyChanged(() => ModuleOption);
            }
        }

        /// <summary>
        /// Gets a value indicating the visibility of the image name display icon.
        /// </summary>
        public IconDisplayOption NameOption
        {
            get
            {
                return this.nameOption;
            }

            set
            {
                this.nameOption = value;
                this.RaisePropertyChanged(() => NameOption);
            }
        }

        /// <summary>
        /// Gets the output external editor items that can be applied to the selection.
        /// </summary>
        public ObservableCollection<ExternalEditorItem> OutputExternalEditorItems
        {
            get
            {
                ObservableCollection<ExternalEditorItem> items = new ObservableCollection<ExternalEditorItem>();
                List<IDopItem> itemsToOpenWith = new List<IDopItem>();

                foreach (var inputItem in selectedList.Select(item => item.DopItem).OfType<IDopInputItem>().ToList())
                {
                    itemsToOpenWith.AddRange(inputItem.OutputItems);
                }

                // When no selected input item has outputs, a single placeholder entry is shown in
                // place of the editors.
                if (itemsToOpenWith.Any())
                {
                    items.Add(ExternalEditorItem.BrowseItem);
                    foreach (var editor in ExternalEditor.Editors)
                    {
                        items.Add(new ExternalEditorItem(editor));
                    }
                }
                else
                {
                    items.Add(ExternalEditorItem.NoOutputItem);
                }

                return items;
            }
        }

        /// <summary>
        /// Gets the command open input with.
        /// </summary>
        public ICommand OpenInputItemsWithCommand
        {
            get
            {
                return openInputItemsWithCommand;
            }
        }

        public ICommand OpenOutputItemsWithCommand
        {
            get
            {
                return openOutputItemsWithCommand;
            }
        }

        /// <summary>
        /// Gets the ProceedCommand. called to start the rendering/corrections
        /// </summary>
        public ICommand ProcessCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating the visibility of the rank display icon.
        /// </summary>
        public IconDisplayOption RankOption
        {
            get
            {
                return this.rankOption;
            }

            set
            {
                this.rankOption = value;
                this.RaisePropertyChanged(() => RankOption);
            }
        }

        /// <summary>
        /// Gets a value indicating the visibility of the rotation icon.
        /// </summary>
        public IconDisplayOption RotationOption
        {
            get
            {
                return this.rotationOption;
            }

            set
            {
                this.rotationOption = value;
                this.RaisePropertyChanged(() => RotationOption);
            }
        }

        /// <summary>
        /// Gets or sets the scrapbook (fiche)  document of the current list
        /// </summary>
        public IDopItem Scrapbook
        {
            get;
            set;
        }

        /// <summary>
        /// Plug the number of selected image(s) in comparison with the total number.
        /// </summary>
        public string SelectedComparedToAll
        {
            get
            {
                string value;
                // With no filter hiding items the form is "selected / total"; otherwise the
                // visible count comes first and the total follows in brackets.
                if (VisibleItemCount == imageList.Count)
                    value = String.Format("{0} {1} / {2}", Resources.FilmStrip_ItemsCount, selectedList.Count, imageList.Count);
                else
                    value = String.Format("{0} {1} / {2} [{3}]", Resources.FilmStrip_ItemsCount,
                        selectedList.Count, VisibleItemCount, imageList.Count);

                return value;
            }
        }

        /// <summary>
        /// Plug the number of selected image(s) in comparison with the total number.
        /// </summary>
        public string SelectedComparedToAllToolTip
        {
            get
            {
                string value = string.Empty;
                if (VisibleItemCount == imageList.Count)
                    value = String.Format(Resources.SummaryContentShortTooTip, selectedList.Count, imageList.Count);
                else
                    value = String.Format(Resources.SummaryContentLongTooTip, selectedList.Count,
                        VisibleItemCount, imageList.Count);

                return value;
            }
        }

        /// <summary>
        /// Gets the name of the selected image.
        /// </summary>
        public string SelectedImageToolTip
        {
            get
            {
                return this.selectedImageToolTip;
            }

            private set
            {
                if (value == string.Empty)
                    this.selectedImageToolTip = null;
                else
                    this.selectedImageToolTip = value;
                this.RaisePropertyChanged(() => SelectedImageToolTip);
            }
        }

        /// <summary>
        /// Gets the currently selected item.
        /// </summary>
        public DopItemViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                if ((value == this.selectedItem) && (this.selectedItem != null))
                {
                    this.selectedItem.IsEditable = true;
                    return;
                }

                if (this.selectedItem != null)
                {
                    this.selectedItem.IsEditable = false;
                }

                this.selectedItem = value;
            }
        }

        /// <summary>
        /// Gets the list of the selected items.
        /// </summary>
        public ObservableCollection<DopItemViewModel> SelectedItemList
        {
            get
            {
                return selectedList;
            }
        }

        /// <summary>
        /// Gets the currently selected sorter.
        /// </summary>
        public DopItemSorterViewModel SelectedSort
        {
            get
            {
                return this.selectedSort;
            }

            set
            {
                // Unset the previously selected sorter if any.
                if (this.selectedSort != null)
                {
                    this.selectedSort.IsChecked = false;
                }

                // Set the new selected sorter and check it if any.
                this.selectedSort = value;

                if (this.selectedSort != null)
                {
                    this.selectedSort.IsChecked = true;
                    this.RaisePropertyChanged(() => SelectedSort);
                }
            }
        }

        /// <summary>
        /// Gets the number of selected items.
        /// </summary>
        public int SelectionCount
        {
            get
            {
                int count = selectedList.Count;

                return count;
            }
        }

        /// <summary>
        /// Gets a value indicating the visibility of the YNP display icon.
        /// </summary>
        public IconDisplayOption ShouldProcessOption
        {
            get
            {
                return this.shouldProcessOption;
            }

            set
            {
                this.shouldProcessOption = value;
                this.RaisePropertyChanged(() => ShouldProcessOption);
            }
        }

        /// <summary>
        /// Gets the SorterCommand. Called from GUI when the sorting is changed
        /// </summary>
        public ICommand SorterCommand { get; private set; }

        /// <summary>
        /// Gets the sort list.
        /// </summary>
        public ObservableCollection<DopItemSorterViewModel> SorterList
        {
            get
            {
                return sorterList;
            }
        }

        /// <summary>
        /// Gets a value indicating the visibility of the State display icon.
        /// </summary>
        public IconDisplayOption StateOption
        {
            get
            {
                return this.stateOption;
            }

            set
            {
                this.stateOption = value;
                this.RaisePropertyChanged(() => StateOption);
            }
        }

        /// <summary>
        /// Gets the name of the truncated list.
        /// </summary>
        public string TruncatedListName
        {
            get
            {
                return this.truncatedListName;
            }

            private set
            {
                if (String.IsNullOrEmpty(value))
                {
                    this.truncatedListName = String.Empty;
                    this.ListToolTip = string.Empty;
                }
                else
                {
                    // Names longer than 32 characters are shortened, and the full name goes to the
                    // tooltip.
                    this.truncatedListName = TruncatePath(value, 32);
                    this.ListToolTip = (this.truncatedListName == value) ? string.Empty : value;
                }
                this.RaisePropertyChanged(() => TruncatedListName);
            }
        }

        /// <summary>
        /// Gets the name of the truncated selected image.
        /// </summary>
        public string TruncatedSelectedImageName
        {
            get
            {
                return this.truncatedSelectedImageName;
            }

            internal set
            {
                // Truncate the complete file path to the beginning of the file name.
                this.truncatedSelectedImageName = TruncatePath(value, 32);
                // The tooltip holds the full name only when truncation changed it; an empty string
                // is stored as null.
                this.SelectedImageToolTip = (this.truncatedSelectedImageName == value) ? string.Empty : value;
                this.RaisePropertyChanged(() => TruncatedSelectedImageName);
            }
        }

        /// <summary>
        /// Gets a the visible items amount.
        /// </summary>
        /// <value>The visible item count.</value>
        public int VisibleItemCount
        {
            get
            {
                return this.visibleItemCount;
            }

            set
            {
                this.visibleItemCount = value;
                // An empty message is shown whenever no item is visible, including when items
                // exist but all are filtered out.
                this.ShowEmptyMessage = (this.visibleItemCount == 0);
                this.RaisePropertyChanged(() => SelectedComparedToAll);
                this.RaisePropertyChanged(() => SelectedComparedToAllToolTip);
            }
        }

        /// <summary>
        /// Default implementation of film strip collection view filtering that calls
        /// filters in the FilterList.  Can be replaced by derived class.
        /// </summary>
        /// <param name="sender">filtering collection view source</param>
        /// <param name="e">filtering event args</param>
        public void CollectionViewSourceFilter(object sender, FilterEventArgs e)
        {
            DopItemViewModel dopItem = e.Item as DopItemViewModel;
            bool accepted = true;

            // Items that are not DopItemViewModel are always accepted.
            if (dopItem != null)
            {
                foreach (DopItemFilterViewModel filterModel in FilterList)
                {
                    // An unchecked filter hides the items it matches; one match is enough to
                    // reject the item.
                    if ((filterModel.Filter != null) && (filterModel.IsChecked == false) && (filterModel.Filter.Filter(dopItem)))
                    {
                        accepted = false;
                        break;
                    }
                }
            }
            e.Accepted = accepted;
        }

        /// <summary>
        /// Called when selection changes in the ListView.
        /// </summary>
        /// <param name="addedItems">The added items.</param>
        /// <param name="removedItems">The removed items.</param>
        public void OnSelectedItemChanged(IList addedItems, IList removedItems)
        {
            try
            {
                // Selection changes are batched into one transaction; EndTransaction in finally
                // runs even if one item throws.
                selectionManager.BeginTransaction();
                if (removedItems != null)
                {
                    foreach (DopItemViewModel item in removedItems)
                    {
                        selectionManager.RemoveItemFromSelection(item.DopItem, true);
                        selectedList.Remove(item);
                    }
                }

                if (addedItems != null)
                {
                    foreach (DopItemViewModel item in addedItems)
                    {
                        // Items already selected are skipped, so the selection manager is not told
                        // twice about one item.
                        if (!selectedList.Contains(item))
                        {
                            selectionManager.AddSelectedItem(item.DopItem);
                            selectedList.Add(item);
                        }
                    }
                }
            }
            finally
            {
                selectionManager.EndTransaction();
            }

            this.RaisePropertyChanged(() => SelectedComparedToAll);
            this.RaisePropertyChanged(() => SelectedComparedToAllToolTip);
            this.RaisePropertyChanged(() => HasSelectedItems);
            this.RaisePropertyChanged(() => SelectionCount);
            // These lists are computed from the selection on each read, so they are notified again
            // after every change.
            this.RaisePropertyChanged(() => InputExternalEditorItems);
            this.RaisePropertyChanged(() => OutputExternalEditorItems);
            this.RaisePropertyChanged(() => RecentProjects);
        }

        /// <summary>
        /// Opens the input items with.
        /// </summary>
        /// <param name="o">The parameter.</param>
        private void OpenInputItemsWith(object o)
        {
            ExternalEditor newExternalEditor = o as ExternalEditor;
            IEnumerable<IDopInputItem> itemsToOpenWith = selectedList.Select(item => item.DopItem).OfType<IDopInputItem>().ToList();
            OpenWithParameter openWithArgument = new OpenWithParameter(newExternalEditor, itemsToOpenWith);
            Misc.OpenWithImages(openWithArgument, true);
        }

        /// <summary>
            /// Open the output images with the given editor.
            /// </summary>
            /// <param name="o">Typically the corresponding external editor.</param>
        private void OpenOutputItemsWith(object o)
        {
            ExternalEditor newExternalEditor = o as ExternalEditor;
            // The outputs of every selected input item are opened together in one call.
            IEnumerable<IDopInputItem> itemsToOpenWith = selectedList.Select(item => item.DopItem).OfType<IDopInputItem>().ToList();
            List<IDopItem> outputItemsToOpenWith = new List<IDopItem>();
            foreach (var item in itemsToOpenWith)
            {
                outputItemsToOpenWith.AddRange(item.OutputItems);
            }

            OpenWithParameter openWithArgument = new OpenWithParameter(newExternalEditor, outputItemsToOpenWith);
            Misc.OpenWithImages(openWithArgument, true);
        }

        /// <summary>
        /// Called when the background loading queue has been emptied.
        /// </summary>
        /// <param name="queue">The emptied queue.</param>
        private void ItemsToLoadQueueEmptied(BackgroundQueue<Tuple<IDopList, DopFilmStripViewModel>> queue)
        {
            // The module download offer is made only once loading has finished, so all items are
            // considered.
            if (ListLoading != ListLoadingStatus.Loading)
            {
                OpenModulesDownloadWindowIfRequired();
            }
            this.RaisePropertyChanged(() => ListLoading);
        }

        /// <summary>
        /// Opens the Modules Download Window if the automatic download is enabled.
        /// </summary>
        public void OpenModulesDownloadWindowIfRequired()
        {
            if (Settings.Default.AutoDownloadCAF)
            {
                OpenModulesDownloadWindow();
            }
        }

        /// <summary>
        /// Selects the sorter working on the given field.
        /// </summary>
        /// <param name="fieldName">The field name of the sorter.</param>
        /// <param name="direction">The sort direction.</param>
        /// <returns>True if a sorter was found.</returns>
        public bool SelectSorter(string fieldName, System.ComponentModel.ListSortDirection direction)
        {
            foreach (DopItemSorterViewModel sorter in SorterList)
            {
                if (sorter.Sorter.FieldName == fieldName)
                {
                    sorter.Direction = direction;
                    SelectedSort = sorter;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the thumbnail icon options from the user preferences.
        /// </summary>
        public void UpdateUserPreferences()
        {
            DeleteOption = ConvertToIconDisplayOption(Settings.Default.PrefsShowThumbnailDelete);
            NameOption = ConvertToIconDisplayOption(Settings.Default.PrefsShowThumbnailName);
            StateOption = ConvertToIconDisplayOption(Settings.Default.PrefsShowThumbnailState);
            ModuleOption = ConvertToIconDisplayOption(Settings.Default.PrefsShowThumbnailLandezaModule);
            RotationOption = ConvertToIconDisplayOption(Settings.Default.PrefsShowThumbnailRotation);
            RankOption = ConvertToIconDisplayOption(Settings.Default.PrefsShowThumbnailStars);
            ShouldProcessOption = ConvertToIconDisplayOption(Settings.Default.PrefsShowThumbnailYNP);
        }

        /// <summary>
        /// Navigates to the preview tab.
        /// </summary>
        public void ShowPreviewTab()
        {
            IApplicationNavigationService navigationService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IApplicationNavigationService>();
            navigationService.CurrentTab = ApplicationNavigationTab.Preview;
        }

        /// <summary>
        /// Loads the sorters applying to the given list type.
        /// </summary>
        /// <param name="listType">The type of the displayed list.</param>
        internal void LoadSorter(Type listType)
        {
            // A null type, which occurs when no list is current, leaves the sorter list as it was.
            if (null == listType)
            {
                return;
            }

            DopItemSorterViewModel previousSorter = null;
            DopItemSorterViewModel defaultSorter = null;
            if (SelectedSort != null)
            {
                previousSorter = SelectedSort;
            }

            // SelectedSort is reset after clearing, so OnSorterChanged below sees a new sorter and
            // does not flip a direction.
            sorterList.Clear();
            SelectedSort = null;

            IEnumerable<Lazy<IDopItemSorter, IDopItemSorterMetadata>> sorters =
                ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetLazyModules<IDopItemSorter, IDopItemSorterMetadata>().OrderBy(sorter => sorter.Metadata.Order);

            foreach (Lazy<IDopItemSorter, IDopItemSorterMetadata> sorter in sorters)
            {
                DopItemSorterViewModel sorterModel = new DopItemSorterViewModel(sorter.Value);
                Type appliesTo = sorter.Metadata.AppliesTo;
                // A sorter applies when the list type implements the interface named by AppliesTo,
                // matched by its full name.
                if (null != listType.GetInterface(appliesTo.FullName))
                {
                    sorterList.Add(sorterModel);
                    // The previously used sorter keeps its direction; with SelectedSort null
                    // beforehand, OnSorterChanged selects it without toggling.
                    if (previousSorter != null && previousSorter.Sorter == sorter.Value)
                    {
                        sorterModel.Direction = previousSorter.Direction;
                        OnSorterChanged(sorterModel);
                    }

                    if (defaultSorter == null && sorter.Metadata.IsDefaultSorter)
                    {
                        defaultSorter = sorterModel;
                    }
                }
            }

            // When the previous sorter is no longer offered, the sorter flagged as default is
            // used, or else the first in Order.
            if (SelectedSort == null && sorterList != null && sorterList.Count > 0)
            {
                OnSorterChanged(defaultSorter ?? sorterList.ElementAt(0));
            }
        }

        #region utils

        private readonly ICommand openInputItemsWithCommand;
        private readonly ICommand openOutputItemsWithCommand;
        private IDopList dopList;
        private string listToolTip;
        private string selectedImageToolTip;
        private DopItemViewModel selectedItem;
        private DopItemSorterViewModel selectedSort;
        private string truncatedListName;
        private string truncatedSelectedImageName;
        private int visibleItemCount;
        private IDopItem previousPrimarySelectedItem;
        private bool isFloating;
        private readonly object locker = new object();

        private readonly ObservableCollection<DopItemFilterViewModel> filterList = new ObservableCollection<DopItemFilterViewModel>();
        private readonly ObservableCollection<DopItemViewModel> imageList = new ObservableCollection<DopItemViewModel>();
        private readonly ReaderWriterLockSlim dopitemViewModelsRwLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private readonly ConcurrentDictionary<IDopItem, DopItemViewModel> dopitemViewModels =
            new ConcurrentDictionary<IDopItem, DopItemViewModel>();

        /// <summary>
        /// new "selectedList" collection
        /// </summary>
        private readonly ObservableCollection<DopItemViewModel> selectedList = new ObservableCollection<DopItemViewModel>();
        /// <summary>
        /// exporter loades and viewable in the gui (returned by the plugin service)
        /// </summary>
        private readonly ObservableCollection<ExporterViewModel> exporterList = new ObservableCollection<ExporterViewModel>();
        private readonly IDopSelectionManager selectionManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>();
        private readonly ObservableCollection<DopItemSorterViewModel> sorterList = new ObservableCollection<DopItemSorterViewModel>();

        /// <summary>
        /// Method used to load thumbnails in background.
        /// </summary>
        /// <param name="workItem">The parameters of the method to process.</param>
        private static void AsyncLoadDopItemViewModel(IWorkItem<Tuple<IDopList, DopFilmStripViewModel>> workItem)
        {
            // Runs on a thread pool thread; cancellation is checked between items, so CancelAll
            // stops the walk after at most one more item.
            foreach (IDopItem item in workItem.Item.Item1.Items)
            {
                if (workItem.IsCancelled)
                {
                    return;
                }
                // The per-view-model lock serialises additions coming from background jobs.
                lock (workItem.Item.Item2.locker)
                {
                    workItem.Item.Item2.AddDopItemToList(item, workItem.Item.Item1);
                }
            }
        }

        /// <summary>
        /// Converts a preference value to an icon display option.
        /// </summary>
        /// <param name="value">The preference value.</param>
        /// <returns>The corresponding display option.</returns>
        private static IconDisplayOption ConvertToIconDisplayOption(int value)
        {
            // Values other than 0, 1 and 2 give AlwaysOff.
            IconDisplayOption option = IconDisplayOption.AlwaysOff;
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

        /// <summary>
        /// Compacts a path to fit in the given number of characters.
        /// </summary>
        /// <param name="path">The path to compact.</param>
        /// <param name="length">The maximum number of characters.</param>
        /// <returns>The compacted path.</returns>
        private static string TruncatePath(string path, int length)
        {
            // The buffer holds length characters plus the terminating null; compacted paths are at
            // most 32 characters here.
            StringBuilder builder = new StringBuilder(length + 1);
            Shlwapi.PathCompactPathEx(builder, path, length, 0);
            return builder.ToString();
        }

        /// <summary>
        /// The last argument is 1, and one list at a time is loaded; cancelling and queueing a new
        /// list does not run two walks of Items side by side.
        /// </summary>
        private readonly BackgroundQueue<Tuple<IDopList, DopFilmStripViewModel>> itemsToLoad =
            new BackgroundQueue<Tuple<IDopList, DopFilmStripViewModel>>(
                AsyncLoadDopItemViewModel,
                new PelveNex.Threading.ThreadPoolThreadProvider(),
                1);

        private readonly IExportPluginService exportPluginService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IExportPluginService>();

        private IconDisplayOption deleteOption = IconDisplayOption.AlwaysOff;
        private double itemSize = 108;
        private IconDisplayOption moduleOption = IconDisplayOption.AlwaysOff;
        private IconDisplayOption nameOption = IconDisplayOption.AlwaysOff;
        private IconDisplayOption rankOption = IconDisplayOption.AlwaysOff;
        private IconDisplayOption rotationOption = IconDisplayOption.AlwaysOff;
        private IconDisplayOption shouldProcessOption = IconDisplayOption.AlwaysOff;
        private IconDisplayOption stateOption = IconDisplayOption.AlwaysOff;
        private ListLoadingStatus? listLoadingStatusOverride;
        private readonly object listLoadingStatusOverrideLock = new object();

        /// <summary>
        /// Handles the apply preset command; it currently has no effect.
        /// </summary>
        /// <param name="parameter">The method parameter</param>
        private void OnApplyPresetCommandExecute(object parameter)
        {
            if (parameter is string)
            {
            }
        }

        /// <summary>
        /// Determines whether the given item is not being processed.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private bool CanExecuteIfCanBeProcessed(object parameter)
        {
            bool result = false;
            if (parameter is DopItemViewModel)
            {
                // Anything other than an item view model cannot be processed.
                result = ((DopItemViewModel)parameter).ProcessingStatus != BatchStatus.Processing;
            }

            return result;
        }

        private bool CanExecuteIfHasItems(object parameter)
        {
            return imageList.Count > 0;
        }

        private bool CanExecuteIfNotProcessing(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Delete one or more images.
        /// </summary>
        /// <param name="parameter">The image or images to be deleted.</param>
        private void OnDeleteImage(object parameter)
        {
            if (parameter is DopItemViewModel)
            {
                DeleteImage(parameter as DopItemViewModel);
            }
            else if (parameter is IEnumerable<DopItemViewModel>)
            {
                // The items are copied first, because deleting changes the collections being
                // enumerated.
                var items = new List<DopItemViewModel>(parameter as IEnumerable<DopItemViewModel>);
                foreach (var item in items)
                {
                    DeleteImage(item);
                }
            }
        }

        /// <summary>
        /// Delete the specified image.
        /// </summary>
        /// <param name="item">The image to delete.</param>
        private void DeleteImage(DopItemViewModel item)
        {
            // Remove item from selection when this item is killed !
            if (selectedList.Contains(item))
            {
                selectedList.Remove(item);
            }

            RemoveDopItemFromList(item.DopItem);
        }

        private void DopItemViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (RefreshCollectionView != null)
            {
                // Only changes that can affect sorting or filtering ask the view to refresh, which
                // avoids refreshing on every property change.
                if ((e.PropertyName == "Rank") ||
                    (e.PropertyName == "ShouldProcess") ||
                    (e.PropertyName == "ProcessingStatus") ||
                    (e.PropertyName == "IsRaw") ||
                    (e.PropertyName == "Name"))
                {
                    RefreshCollectionView(sender, new EventArgs());
                }
            }
        }

        /// <summary>
        /// dop list has changed, probably a list was added
        /// </summary>
        /// <param name="sender">the object called by event</param>
        /// <param name="e">the list items added, removed etc.</param>
        private void DopListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Ignores events from a list that is no longer displayed.
            if (sender != dopList)
                return;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IDopItem item in e.NewItems)
                    {
                        AddDopItemToList(item, sender as IDopList);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IDopItem item in e.OldItems)
                    {
                        RemoveDopItemFromList(item);
                    }
                    break;
                default:
                    break;
            }
        }

        private void ImageListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RaisePropertyChanged(() => SelectedComparedToAll);
            this.RaisePropertyChanged(() => SelectedComparedToAllToolTip);
        }

        private void ItemNameChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (SelectedItem != null)
                TruncatedSelectedImageName = SelectedItem.Name;
            else
                TruncatedSelectedImageName = Resources.QuickPreview_NoImageSelected;
        }

        private void ItemProcessingStatusChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // When the primary item finishes processing, it may have new outputs, so the output
            // editor menu is rebuilt.
            if ((sender as IDopItem).ProcessingStatus == BatchStatus.Done)
            {
                // Output items have changed
                this.RaisePropertyChanged(() => OutputExternalEditorItems);
            }
        }

        /// <summary>
        /// Loads the filter collection
        /// </summary>
        private void LoadFilter()
        {
            IEnumerable<Lazy<IDopItemFilter, IDopItemFilterMetadata>> filters =
                ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetLazyModules<IDopItemFilter, IDopItemFilterMetadata>().OrderBy(filter => filter.Metadata.Order);

            StringCollection checkedFilters = Settings.Default.FS_Filters;

            foreach (Lazy<IDopItemFilter, IDopItemFilterMetadata> filter in filters)
            {
                DopItemFilterViewModel filterModel = new DopItemFilterViewModel(filter.Value);
                // The setting stores the names of unchecked filters; a filter is checked when it
                // is enabled and not listed there, and with no saved setting every enabled filter
                // is checked.
                filterModel.IsChecked = filterModel.Filter.Enabled && (checkedFilters == null || (checkedFilters.Contains(filterModel.Filter.FilterName) == false));
                filterList.Add(filterModel);
            }
            // An entry with no filter is placed before the last filter; CollectionViewSourceFilter
            // and the reset loop skip entries whose Filter is null.
            filterList.Insert(filterList.Count - 1, new DopItemFilterViewModel(null));
        }

        /// <summary>
        /// Called when the filter combo box selection changes.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnFilterChanged(object parameter)
        {
            var intelFilter = parameter as string;

            if (!string.IsNullOrEmpty(intelFilter))
            {
                // Reset restores each filter to its Enabled state and removes the saved setting,
                // so the next start uses those defaults too.
                if (intelFilter == "ResetFilter")
                {
                    foreach (var item in FilterList)
                    {
                        if (item.Filter != null)
                        {
                            item.IsChecked = item.Filter.Enabled;
                        }
                    }

                    Settings.Default.FS_Filters = null;
                }
                else
                {
                    StringCollection checkedFilters = new StringCollection();
                    // Only the unchecked filters are stored, matching how LoadFilter reads the
                    // setting.
                    checkedFilters.AddRange(filterList.Where(filter => filter.IsChecked == false).Select(filter => filter.Filter.FilterName).ToArray());

                    Settings.Default.FS_Filters = checkedFilters;
                }

                this.RaisePropertyChanged(() => IsCustomFilters);

                if (FilterChanged != null)
                {
                    FilterChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Method called when we change the primary selected item to update the UI consequently.
        /// </summary>
        /// <param name="sender">The caller of the event.</param>
        /// <param name="args">New primary selected item.</param>
        private void OnPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            // The event may come from another thread; handlers and the displayed name are changed
            // on the UI thread.
            DispatcherHelper.DispatchAsync(() =>
            {
                // Handlers are removed from the former primary item so that its later name or
                // status changes no longer update this view.
                if (this.previousPrimarySelectedItem != null)
                {
                    this.previousPrimarySelectedItem.Unsubscribe(this.ItemNameChangedHandler, item => item.Name);
                    this.previousPrimarySelectedItem.Unsubscribe(this.ItemProcessingStatusChangedHandler, item => item.ProcessingStatus);
                }

                this.previousPrimarySelectedItem = args.NewPrimarySelectedItem;

                if (args.NewPrimarySelectedItem != null)
                {
                    args.NewPrimarySelectedItem.Subscribe(this.ItemNameChangedHandler, item => item.Name);
                    args.NewPrimarySelectedItem.Subscribe(this.ItemProcessingStatusChangedHandler, item => item.ProcessingStatus);
                    TruncatedSelectedImageName = args.NewPrimarySelectedItem.Name;
                }
                else
                {
                    TruncatedSelectedImageName = Resources.QuickPreview_NoImageSelected;
                }
            });
        }

        /// <summary>
        /// Method called when process command is initiated
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnProcessImage(object parameter)
        {
        }

        /// <summary>
        /// Called when the sorter combo box selection changes.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnSorterChanged(object parameter)
        {
            DopItemSorterViewModel oldSorter = SelectedSort;
            DopItemSorterViewModel newSorter = parameter as DopItemSorterViewModel;

            if (newSorter != null)
            {
                // Choosing the active sorter again reverses its direction instead of leaving the
                // order as it is.
                if (oldSorter == newSorter)
                {
                    // New sort direction.
                    newSorter.Direction =
                        (newSorter.Direction == System.ComponentModel.ListSortDirection.Ascending) ?
                        System.ComponentModel.ListSortDirection.Descending :
                        System.ComponentModel.ListSortDirection.Ascending;
                }
                else
                {
                    // New sorter.
                    SelectedSort = newSorter;
                }

                if (SorterChanged != null)
                {
                    SorterChanged(this, new EventArgs());
                }
            }
        }

        private void SelectionManagerCurrentListChanged(object sender, CurrentListChangedEventArgs args)
        {
            Type oldType = null;
            IDopList previousList = this.dopList;
            if (previousList != null)
            {
                oldType = previousList.GetType();
            }
            // The old type is captured first, because SetDopList replaces dopList.
            SetDopList(args.DopList);

            Type newType = null;
            if (args.DopList != null)
            {
                newType = args.DopList.GetType();
            }

            // Sorters depend only on the list type, so they are reloaded only when the type
            // changes; switching between two lists of one type keeps the current sort.
            if (oldType != newType)
            {
                LoadSorter(newType);
                // After loading, the saved sorter and direction take priority over the default; if
                // no sorter has the saved field the default picked by LoadSorter stays.
                SelectSorter(Settings.Default.FSSorter, Settings.Default.FSSortDirection);
            }
        }

        private bool showEmptyMessage = true;
        public bool ShowEmptyMessage
        {
            get
            {
                return showEmptyMessage;
            }
            set
            {
                showEmptyMessage = value;
                this.RaisePropertyChanged(() => ShowFilmStrip);
                this.RaisePropertyChanged(() => ShowEmptyMessage);
            }
        }
        public bool ShowFilmStrip
        {
            get
            {
                return !ShowEmptyMessage;
            }
        }

        private string emptyMessage;
        public string EmptyMessage
        {
            get
            {
                return emptyMessage;
            }
            set
            {
                emptyMessage = value;
                this.RaisePropertyChanged(() => EmptyMessage);
            }
        }

        private void InitEmptyMessage(IDopList dopList)
        {
            if (dopList == null)
            {
                this.EmptyMessage = Resources.FilmStripEmptyMessage;
            }
            else
            {
                IImportPlugin emptyImportPlugin = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ImportPluginsManager>().CurrentImportPlugin;
                // Without a current import plugin the message is empty.
                if (emptyImportPlugin == null)
                {
                    this.EmptyMessage = string.Empty;
                }
                else
                {
                    this.EmptyMessage = emptyImportPlugin.EmptyMessage;
                }
            }

            // The message is shown until the visible count reports items.
            ShowEmptyMessage = true;
        }

        /// <summary>
        /// Sets the dop list.
        /// </summary>
        /// <param name="newList">New list to display</param>
        private void SetDopList(IDopList newList)
        {
            InitEmptyMessage(newList);
            // The old list is detached before ImageList is cleared, so no late Add or Remove event
            // from it reaches the new contents.
            if (this.dopList != null)
            {
                IAsynchronousLoadingList asyncList = this.dopList as IAsynchronousLoadingList;
                if (asyncList != null)
                {
                    ListBackgroundLoadingService backgroundLoadingService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ListBackgroundLoadingService>();
                    backgroundLoadingService.CancelBackgroundLoading(asyncList);
                    asyncList.BackgroundLoadingStatusChanged -=
                            BackgroundLoadingStatusChanged;
                }
                else
                {
                    // Lists that do not load themselves asynchronously are walked by itemsToLoad;
                    // cancelling it stops the walk of the previous list.
                    this.itemsToLoad.CancelAll();
                }
                this.dopList.CollectionChanged -= this.DopListCollectionChanged;
                this.dopList.PropertyChanged -= this.DopListPropertyChanged;
            }

            // Cleanup all collection viewmodels.
            foreach (var item in this.ImageList)
            {
                item.PropertyChanged -= this.DopItemViewModelPropertyChanged;
                item.Cleanup();
            }

            // Cleanup the image list.
            this.ImageList.Clear();

            this.dopList = newList;
            // Cleared after dopList is replaced; AddDopItemToList compares against dopList, so
            // items of the old list cannot refill the map.
            this.dopitemViewModels.Clear();

            {
                if (this.dopList != null)
                {
                    this.dopList.CollectionChanged += this.DopListCollectionChanged;
                    this.dopList.PropertyChanged += this.DopListPropertyChanged;
                    // Lists able to load themselves are handed to the shared loading service;
                    // other lists are walked here by a queued job.
                    IAsynchronousLoadingList list = this.dopList as IAsynchronousLoadingList;
                    if (list != null)
                    {
                        ListBackgroundLoadingService backgroundLoadingService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ListBackgroundLoadingService>();
                        backgroundLoadingService.RequestBackgroundLoading(list);
                        list.BackgroundLoadingStatusChanged +=
                            BackgroundLoadingStatusChanged;
                    }
                    else
                    {
                        Tuple<IDopList, DopFilmStripViewModel> loadInBackground = new Tuple<IDopList, DopFilmStripViewModel>(
                            this.dopList, this);
                        this.itemsToLoad.AddWorkItem(loadInBackground);
                    }
                    // Setting the name also sets ListToolTip, which holds the full name only when
                    // it had to be truncated.
                    this.TruncatedListName = this.dopList.Name;
                }
                else
                {
                    this.TruncatedListName = null;
                }
                // Clearing the selected item also turns off IsEditable on the previous one.
                this.SelectedItem = null;

                this.RaisePropertyChanged(() => this.ListIcon);
                this.RaisePropertyChanged(() => this.SelectedComparedToAll);
                this.RaisePropertyChanged(() => this.SelectedComparedToAllToolTip);
                // The loading indicator is re-evaluated, since the new list may already be loading
                // or loaded.
                this.RaisePropertyChanged(() => this.ListLoading);
            }
        }

        private void BackgroundLoadingStatusChanged(IAsynchronousLoadingList list)
        {
            this.RaisePropertyChanged(() => this.ListLoading);
            if (this.dopList == null)
            {
                return;
            }
            // The module download offer is made only once asynchronous loading has left the
            // Loading state.
            if (list.LoadingStatus != ListLoadingStatus.Loading)
            {
                this.OpenModulesDownloadWindowIfRequired();
            }
        }

        /// <summary>
        /// Opens the Modules Download Window required by the list.
        /// </summary>
        private void OpenModulesDownloadWindow()
        {
            if (this.dopList == null)
            {
                return;
            }
            ICollection<BodyType> bodies;
            ICollection<string> cafIdsFull;
            // Nothing is offered when the module list cannot be built or is empty.
            if (!ModuleInstaller.BuildCAFIdList(this.dopList.Items, out bodies, out cafIdsFull))
            {
                return;
            }

            if (bodies.Count > 0 && cafIdsFull.Count > 0)
            {
                // The dialog is opened on the UI thread, because this may run from a loading
                // callback.
                DispatcherHelper.DispatchAsync(() =>
                    {
                        var dialog = ModuleInstaller.BuildModuleInstaller(bodies, cafIdsFull, true);
                        if (dialog != null)
                        {
                            dialog.ShowDialog();
                        }
                    });
            }
        }

        private void DopListPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                TruncatedListName = this.dopList.Name;
            }
        }

        /// <summary>
        /// Loads the exporters
        /// </summary>
        private void LoadExporters()
        {
            //  Ask the export plugin service to add the activable exporters to our list
            exporterList.Clear();
            foreach (IExporter exporter in this.exportPluginService.Exporters)
            {
                exporterList.Add(new ExporterViewModel(exporter));
            }
        }
        private void AddDopItemToList(IDopItem dopiItem, IDopList dopList)
        {
            // Runs synchronously on the UI thread because ImageList is bound to the view;
            // background loading therefore advances one item per dispatcher round trip at Render
            // priority.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new System.Action(() =>
            {
                dopitemViewModelsRwLock.EnterUpgradeableReadLock();
                // Get the view model associated with a dop item.
                DopItemViewModel viewModelitem;
                // An item already known is not added twice, so a collection Add event and the
                // background loader can both report the same item without duplicating its
                // thumbnail.
                if (!this.dopitemViewModels.TryGetValue(dopiItem, out viewModelitem))
                {
                    // Discards items that arrive from a list that is no longer displayed, so a
                    // late background job cannot mix thumbnails of two lists after SetDopList has
                    // switched lists.
                    if (this.dopList != dopList)
                    {
                        // Every exit path must release the upgradeable read lock, or later writers
                        // on this lock block for good.
                        dopitemViewModelsRwLock.ExitUpgradeableReadLock();
                        return;
                    }
                    viewModelitem = new DopItemViewModel(dopiItem);
                    viewModelitem.PropertyChanged += DopItemViewModelPropertyChanged;
                    // The upgradeable read lock is held at this point, which is the only lock mode
                    // from which a write lock may be entered.
                    dopitemViewModelsRwLock.EnterWriteLock();
                    this.dopitemViewModels[dopiItem] = viewModelitem;
                    dopitemViewModelsRwLock.ExitWriteLock();
                    ImageList.Add(viewModelitem);
                }
                dopitemViewModelsRwLock.ExitUpgradeableReadLock();
            }));
        }

        /// <summary>
        /// Removes the dop item viewmodel.
        /// </summary>
        /// <param name="dopiItem">The dop item.</param>
        private void RemoveDopItemFromList(IDopItem dopiItem)
        {
            // The dictionary entry is removed under the write lock, so a concurrent
            // AddDopItemToList cannot see the item as present while it is being torn down.
            dopitemViewModelsRwLock.EnterWriteLock();
            DopItemViewModel viewModeltoRemove;
            if (!this.dopitemViewModels.TryRemove(dopiItem, out viewModeltoRemove))
            {
                // An item never loaded, or already removed, leaves nothing to clean up and opens
                // no selection transaction.
                viewModeltoRemove = null;
            }
            dopitemViewModelsRwLock.ExitWriteLock();
            if (viewModeltoRemove != null)
            {
                // start a transaction to clean up, selection manager calls to Remove need to batch up
                selectionManager.BeginTransaction();
                viewModeltoRemove.PropertyChanged -= DopItemViewModelPropertyChanged;
                // Removal is posted rather than invoked, so this method may be called from any
                // thread without waiting for the UI thread.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new System.Action(() =>
                    {
                        ImageList.Remove(viewModeltoRemove);
                        viewModeltoRemove.Cleanup();
                        selectionManager.EndTransaction();
                    }));
            }
        }
        #endregion
    }
}
