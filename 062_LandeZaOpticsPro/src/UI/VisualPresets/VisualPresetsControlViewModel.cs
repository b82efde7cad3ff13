/*
 * Shows one item rendered with each of a set of presets as thumbnails. Each preset is wrapped in a
 * VisualPreset and a VisualPresetViewModel that share one pooled corrected-preview provider, and
 * the results are exposed through a ListCollectionView grouped and sorted by Category, then sorted
 * by Name. The Groups collection is handed to the group converter and pruned when the view drops
 * or resets its groups. Group expansion state is read from settings before setup and saved back on
 * Cleanup as a separator-joined name list. A stopwatch runs from preset creation until every
 * thumbnail reports Loaded, and then AllThumbnailsLoaded is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Input;
using LandeZa.OpticsPro.CorrectionFilters;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Presets;
using LandeZa.OpticsPro.Properties;
using PelveNex.CorrectionEngine.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;
using Solvanex.Mvvm.Commands;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.TargetRequests;
using PostSharp.Patterns.Contracts;
using IPreviewService = Solvanex.Preview.Interfaces.IPreviewService;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    public class VisualPresetsControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Separates expanded group names in the single settings string; saving joins on it and
        /// loading splits on it.
        /// </summary>
        private const char GroupSeparator = '?';
        /// <summary>
        /// Doubled into thumbnailMaxBoundSize, so the thumbnail target request is bounded at 500 by
        /// 500.
        /// </summary>
        private const int ThumbnailMaxSize = 250;

        /// <summary>
        /// Read once from settings when the type is initialised, so later changes to the setting do
        /// not affect it.
        /// </summary>
        private static readonly int ProcessingPriority = Settings.Default.VisualPresetBackgroundProcessingPriority;
        /// <summary>
        /// A single static filter instance shared by every instance of this view model.
        /// </summary>
        private static readonly ICorrectionFilter CorrectionFilter = new ThumbnailCorrectionFilter(@"VisualPresetsControlViewModel", null);

        private readonly SafeObservableCollection<VisualPresetViewModel> visualPresets;
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly System.Drawing.Size thumbnailMaxBoundSize;

        private readonly ICommand applyPresetCommand;

        private ICorrectedPreviewProvider previewProvider;
        private ListCollectionView visualPresetsSource;
        /// <summary>
        /// Started in InitVisualPresets and stopped in OnVisualPresetViewModelPropertyChanged once
        /// all thumbnails are loaded.
        /// </summary>
        private Stopwatch stopWatch;

        public VisualPresetsControlViewModel(
            [NotNull] ICorrectionSettingsService correctionSettingsService,
            [NotNull] IVisualPresetsCache visualPresetsCache,
            [NotNull] IThumbnailService thumbnailService,
            [NotNull] IPreviewService previewService,
            [NotNull] IPreviewSource previewSource,
            [NotNull] IDopItem item,
            [NotNull] IEnumerable<IPreset> presets,
            [NotNull] ICommand applyPresetCommand)
        {
            this.visualPresets = new SafeObservableCollection<VisualPresetViewModel>();
            this.thumbnailMaxBoundSize = new System.Drawing.Size(ThumbnailMaxSize * 2, ThumbnailMaxSize * 2);

            this.correctionSettingsService = correctionSettingsService;
            this.applyPresetCommand = applyPresetCommand;

            Groups = new ObservableCollection<VisualPresetsGroupViewModel>();

            ApplyPresetCommand = new RelayCommand<IPreset>(this.OnApplyPresetCommand, this.OnCanApplyPresetCommand);

            // Settings are read before any group exists and applied at the end, once
            // InitVisualPresets has filled the view and therefore Groups.
            var groupExpansionSettings = LoadVisualPresetGroupSettings();

            // The grouped view must exist before presets are added so they are grouped as they
            // arrive, and the provider must exist before InitVisualPresets because every
            // VisualPreset takes it.
            InitVisualPresetsSource();
            InitPreviewProvider(previewService, previewSource);
            InitVisualPresets(visualPresetsCache, thumbnailService, item, presets);
            ApplyExpansionSettings(groupExpansionSettings);
        }

        public event Action PresetSelected;

        public event Action<TimeSpan> AllThumbnailsLoaded;

        public int ColumnCount
        {
            // Read from settings on every get rather than cached.
            get { return Settings.Default.VisualPresetColumnCount; }
        }

        public ObservableCollection<VisualPresetsGroupViewModel> Groups { get; private set; }

        public ListCollectionView VisualPresetsSource
        {
            get { return visualPresetsSource; }
        }

        public ICommand ApplyPresetCommand { get; private set; }

        /// <summary>
        /// Collection-view events are detached first so that emptying visualPresets cannot prune
        /// Groups through OnGroupsCollectionChanged, and expansion state is saved from Groups
        /// before any teardown.
        /// </summary>
        public override void Cleanup()
        {
            UnregisterCollectionViewEvents();
            SaveVisualPresetGroups();

            foreach (var visualPresetViewModel in visualPresets)
            {
                // Detaching before Cleanup keeps later ThumbnailStatus changes from reaching this
                // object.
                UnRegisterVisualPresetViewModelEvents(visualPresetViewModel);

                visualPresetViewModel.Cleanup();
            }

            // The shared preview provider is disposed only after every preset that uses it has
            // been cleaned up.
            visualPresets.Clear();

            ((IDisposable)previewProvider).Dispose();
        }

        /// <summary>
        /// Null means nothing was stored. Names with no matching group are ignored, and
        /// SingleOrDefault throws if two groups share a name.
        /// </summary>
        internal void ApplyExpansionSettings(string[] expandedGroupNames)
        {
            if (expandedGroupNames == null)
            {
                return;
            }

            foreach (var groupName in expandedGroupNames)
            {
                var group = this.Groups.SingleOrDefault(x => x.Name == groupName);
                if (group != null)
                {
                    group.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Returns null when the setting is empty, otherwise the names in stored order; for example
        /// "A?B" gives {"A", "B"}.
        /// </summary>
        internal string[] LoadVisualPresetGroupSettings()
        {
            if (string.IsNullOrEmpty(Settings.Default.VisualPresetGroupSettings))
            {
                return null;
            }
            
            return Settings.Default.VisualPresetGroupSettings.Split(GroupSeparator);
        }

        /// <summary>
        /// With groups A and B expanded, this stores "A?B". With none expanded it stores an empty
        /// string, which LoadVisualPresetGroupSettings reads back as null.
        /// </summary>
        internal void SaveVisualPresetGroups()
        {
            var expandedGroups = this.Groups
                                     .Where(x => x.IsExpanded)
                                     .Select(x => x.Name);

            Settings.Default.VisualPresetGroupSettings = string.Join(GroupSeparator.ToString(), expandedGroups);
            Settings.Default.Save();
        }

        private void InitVisualPresetsSource()
        {
            visualPresetsSource = new ListCollectionView(visualPresets);
            // Grouping and group-change tracking are set up only when the view offers group
            // descriptions, while sorting is always added.
            if (visualPresetsSource.GroupDescriptions != null)
            {
                visualPresetsSource.GroupDescriptions.Add(new PropertyGroupDescription("Category", new CollectionViewGroupConverter(this.Groups)));
                RegisterCollectionViewEvents();
            }

            visualPresetsSource.SortDescriptions.Add(new SortDescription("Category", ListSortDirection.Ascending));
            visualPresetsSource.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        private void InitPreviewProvider(IPreviewService previewService, IPreviewSource previewSource)
        {
            // The processing mode comes from a separate setting depending on whether the process
            // is 64-bit.
            var targetMode = Environment.Is64BitProcess ? Settings.Default.VisualPresetProcessingMode64 : Settings.Default.VisualPresetProcessingMode32;
            var targetRequest = new ThumbnailTargetRequest(this.thumbnailMaxBoundSize);
            this.previewProvider = new CorrectedPreviewProviderPool(previewService, previewSource, targetMode, ProcessingPriority, CorrectionFilter, targetRequest);
        }
        

        private void InitVisualPresets(IVisualPresetsCache visualPresetsCache, IThumbnailService thumbnailService, IDopItem item, IEnumerable<IPreset> presets)
        {
            // The item's own thumbnail is fetched once and passed to every preset view model.
            var itemThumbnail = thumbnailService.GetThumbnail(item);

            this.stopWatch = Stopwatch.StartNew();

            foreach (var preset in presets)
            {
                var visualPreset = new VisualPreset(this.correctionSettingsService, thumbnailService, this.previewProvider, item, preset);
                var visualPresetVm = new VisualPresetViewModel(visualPresetsCache, thumbnailService, visualPreset, itemThumbnail, item.Rotation);
                visualPresets.Add(visualPresetVm);

                RegisterVisualPresetViewModelEvents(visualPresetVm);
            }

            // A manual status check after the loop covers presets that are already loaded; with no
            // presets at all, All is true on the empty collection, so AllThumbnailsLoaded fires at
            // once.
            OnVisualPresetViewModelPropertyChanged(this, new PropertyChangedEventArgs(PropertyChangedExtension.GetPropertyNameFromExpression<VisualPresetViewModel>(x => x.ThumbnailStatus)));
        }
        
        /// <summary>
        /// Availability is decided entirely by the injected command.
        /// </summary>
        private bool OnCanApplyPresetCommand(IPreset preset)
        {
            return applyPresetCommand.CanExecute(preset);
        }

        private void OnApplyPresetCommand(IPreset preset)
        {
            applyPresetCommand.Execute(preset);

            // PresetSelected is raised only after the injected command's Execute returns.
            RaisePresetSelected();
        }
        
        private void RaisePresetSelected()
        {
            // The handler is copied to a local so it cannot become null between the check and the
            // call.
            var handler = this.PresetSelected;
            if (handler != null)
            {
                handler.Invoke();
            }
        }
     
        private void RemoveGroups(IEnumerable<CollectionViewGroup> groups)
        {
            foreach (var group in groups)
            {
                // Group keys in the view are VisualPresetsGroupViewModel instances, so the key is
                // cast back and matched against Groups by Name rather than by reference.
                var groupViewModel = (VisualPresetsGroupViewModel)group.Name;

                var viewModelGroup = this.Groups.SingleOrDefault(x => x.Name == groupViewModel.Name);
                if (viewModelGroup != null)
                {
                    this.Groups.Remove(viewModelGroup);
                }
            }
        }
        
        private void OnGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add actions are not handled here. Remove and Replace drop the old groups, and Reset
            // empties Groups entirely.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    this.RemoveGroups(e.OldItems.Cast<CollectionViewGroup>());
                    break;

                case NotifyCollectionChangedAction.Reset:
                    this.Groups.Clear();
                    break;
            }
        }
        
        private void RegisterCollectionViewEvents()
        {
            // The view's Groups may be null, for example when no grouping applies, so subscription
            // is skipped.
            if (visualPresetsSource.Groups != null)
            {
                ((INotifyCollectionChanged)visualPresetsSource.Groups).CollectionChanged += this.OnGroupsCollectionChanged;
            }
        }

        private void UnregisterCollectionViewEvents()
        {
            if (visualPresetsSource.Groups != null)
            {
                ((INotifyCollectionChanged)visualPresetsSource.Groups).CollectionChanged -= this.OnGroupsCollectionChanged;
            }
        }

        private void RegisterVisualPresetViewModelEvents(VisualPresetViewModel viewModel)
        {
            viewModel.PropertyChanged += OnVisualPresetViewModelPropertyChanged;
        }

        private void UnRegisterVisualPresetViewModelEvents(VisualPresetViewModel viewModel)
        {
            viewModel.PropertyChanged -= this.OnVisualPresetViewModelPropertyChanged;
        }
        
        private void OnVisualPresetViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any preset's status change rechecks the whole collection, so the event fires only on
            // the change that leaves every thumbnail Loaded.
            if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<VisualPresetViewModel>(x => x.ThumbnailStatus))
            {
                var allThumbnailsLoaded = visualPresets.All(viewModel => viewModel.ThumbnailStatus == ThumbnailStatus.Loaded);

                if (allThumbnailsLoaded)
                {
                    this.stopWatch.Stop();

                    Log.Helper.VisualPreset().Trace(@"Total visual presets computation time = {0} ms", this.stopWatch.ElapsedMilliseconds);
                    // Passes the elapsed time from preset creation until the last thumbnail
                    // loaded.
                    this.RaiseAllThumbnailsLoaded(this.stopWatch.Elapsed);
                }
            }
        }

        private void RaiseAllThumbnailsLoaded(TimeSpan elapsedTime)
        {
            var handler = this.AllThumbnailsLoaded;
            if (handler != null)
            {
                handler.Invoke(elapsedTime);
            }
        }
    }
}
