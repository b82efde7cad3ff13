/*
 * Supplies an import source that lists external selections, which are saved lists of files tied to
 * an optional application, and lets the user browse, sort and add to them. The constructor builds
 * the sort drop-down header and registers for deletions. It also reads the saved history, then
 * prunes it. The view controller is created lazily on first use of the view. Selection changes
 * flow from the view model through the controller into RaisePluginListChanged, which records the
 * current list, updates history and the last-browsed setting, and raises PluginListChanged. New
 * selections are built on a background task and pushed into the view model on the dispatcher.
 * History is kept in a URI-keyed map, and its newest five entries are written to the user
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LandeZa.OpticsPro.DataModels;
using LandeZa.OpticsPro.DataModels.Interfaces;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.DopCommon.Progression;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Properties;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using Application = LandeZa.OpticsPro.DopCommon.Application;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Plugin
{
    using HeaderDescriptor = LandeZa.OpticsPro.PluginBase.Import.HeaderDescriptor;
    
    using DropDownButtonHeaderCommandDescriptor = LandeZa.OpticsPro.PluginBase.Import.DropDownButtonHeaderCommandDescriptor;

    using UI;

    [ExportModuleType("ExternalSelectionsPlugin", typeof (IImportPlugin))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ExternalSelectionsPlugin : IExternalSelectionsImportPlugin
    {
        /// <summary>
        /// Keyed by list URI, so each list appears at most once; adding the same URI again replaces
        /// the entry and its timestamp.
        /// </summary>
        private readonly Dictionary<IDopUri, IImportHistoryItem> historyMap;
        private readonly IDopListFactory dopListFactory;
        private readonly IExternalSelectionsListViewModel externalSelectionsListViewModel;
        private readonly Lazy<ExternalSelectionsPluginViewController> controller;
        private readonly IExternalSelectionHandler externalSelectionHandler;
        private readonly IDopItemFactory dopItemFactory;
        private readonly ITaskFactoryHelper taskFactoryHelper;
        private readonly IDopProductDescription dopProductDescription;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly IDopListDescriptionFactory externalSelectionDescriptionFactory;

        /// <summary>
        /// Guards PopulateExternalSelections so the view model is filled from the handler only once
        /// per plugin instance.
        /// </summary>
        private bool isPopulated;
        /// <summary>
        /// The list last reported by the view controller; stays null until a selection is made, and
        /// is set back to null when the selection is cleared.
        /// </summary>
        private IDopList currentProjectList;

        /// <summary>
        /// MEF entry point; delegates to the internal constructor with the shared DispatcherHelper
        /// instance.
        /// </summary>
        [ImportingConstructor]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "Use to store required instance")]
        public ExternalSelectionsPlugin([Import("ChangeExternalSelectionSortOrderCommand", typeof(Solvanex.UI.Commands.BaseCommand))] ICommand changeExternalSelectionSortOrderCommand, IExternalSelectionHandler externalSelectionHandler,
                   IDopListFactory dopListFactory, IExternalSelectionsListViewModel externalSelectionsListViewModel,
                   IDopItemFactory dopItemFactory, ITaskFactoryHelper taskFactoryHelper,
                   IDopProductDescription dopProductDescription)
            : this(changeExternalSelectionSortOrderCommand, externalSelectionHandler, dopListFactory, externalSelectionsListViewModel, dopItemFactory, taskFactoryHelper, dopProductDescription, DispatcherHelper.Instance)
        {
        }

        /// <summary>
        /// Real ctor plus argument against nulls affectations
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
                Justification = "Use to store required instance")]
        internal ExternalSelectionsPlugin(
            [NotNull] ICommand changeExternalSelectionSortOrderCommand, 
            [NotNull] IExternalSelectionHandler externalSelectionHandler,
            [NotNull] IDopListFactory dopListFactory, 
            [NotNull] IExternalSelectionsListViewModel externalSelectionsListViewModel,
            [NotNull] IDopItemFactory dopItemFactory,
            [NotNull] ITaskFactoryHelper taskFactoryHelper,
            [NotNull] IDopProductDescription dopProductDescription,
            [NotNull] IDispatcherHelper dispatcherHelper)
        {
            this.externalSelectionHandler = externalSelectionHandler;
            this.dopItemFactory = dopItemFactory;
            this.taskFactoryHelper = taskFactoryHelper;
            this.dopListFactory = dopListFactory;
            this.externalSelectionsListViewModel = externalSelectionsListViewModel;

            // The sort items must exist before HeaderDescriptor is built, because the header's
            // drop-down button takes them as its contents.
            var sortMenuItems = this.BuildSortDropDownItems(changeExternalSelectionSortOrderCommand);

            HeaderDescriptor = new HeaderDescriptor(
                Properties.Resources.DisplayName, new DropDownButtonHeaderCommandDescriptor(Properties.Resources.SortBy, sortMenuItems));
            this.externalSelectionDescriptionFactory = new ExternalSelectionDescriptionFactory();

            this.historyMap = new Dictionary<IDopUri, IImportHistoryItem>();
            this.dopProductDescription = dopProductDescription;
            this.dispatcherHelper = dispatcherHelper;

            // Subscribes to deletions so the history is pruned and the visibility is re-raised
            // when a selection disappears.
            this.RegisterEvents();

            try
            {
                this.Description = new ExternalSelectionsListDescription(null);

                // The controller, and with it the WPF view, is only built on first access of
                // Value; AddToHistory is hooked at that moment.
                this.controller = new Lazy<ExternalSelectionsPluginViewController>(
                    () =>
                    {
                        var value = new ExternalSelectionsPluginViewController(this,
                            externalSelectionsListViewModel);
                        value.ExternalSelectionChanged += this.AddToHistory;
                        return value;
                    });
            }
            catch (Exception e)
            {
                Log.ExternalSelectionsImportPluginLogExtension.ExternalSelectionsImportPlugin(PelveNex.Logger.Extension.Log.Helper)
                    .Error(e, () => "Selecting directory stored in user settings threw an exception");
            }

            // Restoring before cleaning drops saved entries whose lists no longer exist, before
            // anything reads History.
            this.RestoreHistory();
            this.CleanHistory();
        }

        public event PluginListChangedHandler PluginListChanged;

        public event Action<IImportPlugin> VisibilityChanged;

        public IDopListDescription Description
        {
            get;

            private set;
        }

        public bool IsVisible
        {
            get
            {
                // The plugin shows only while the view model holds at least one external
                // selection; RaiseVisibilityChanged is how hosts learn to re-read this.
                return this.externalSelectionsListViewModel.ExternalSelections.Any();
            }
        }

        public IEnumerable<IImportHistoryItem> History
        {
            get { return this.historyMap.Values; }
        }

        public ImageSource Icon
        {
            get
            {
                return this.Description.Icon;
            }
        }

        public string Name
        {
            get
            {
                return "ExternalSelectionsImportPlugin";
            }
        }

        public uint Order
        {
            get
            {
                return 30;
            }
        }

        public IHeaderDescriptor HeaderDescriptor
        {
            get;

            private set;
        }

        public Control View
        {
            get
            {
                return this.controller.Value.PluginNavigator;
            }
        }

        /// <summary>
        /// Disposes all resources.
        /// </summary>
        public void Dispose()
        {
            // Checking IsValueCreated avoids building the view just to dispose it.
            if (this.controller.IsValueCreated)
            {
                this.controller.Value.ExternalSelectionChanged -= this.AddToHistory;
                this.controller.Value.Dispose();
            }

            // Saving here persists the history and the last-browsed selection written during the
            // session.
            Settings.Default.Save();
        }

        public IDopUri BuildUri([NotNull] string source)
        {
            var uri = new DopUri(source);

            return uri;
        }

        /// <summary>
        /// Builds the current list.
        /// </summary>
        /// <returns>IDopList.</returns>
        public IDopList BuildCurrentList()
        {
            Log.ExternalSelectionsImportPluginLogExtension.ExternalSelectionsImportPlugin(PelveNex.Logger.Extension.Log.Helper)
                  .Trace("Build current dop list: {0}", this.currentProjectList != null && this.currentProjectList.DopListUri != null ? this.currentProjectList.DopListUri.ToWindowsPath() : "NULL");

            // Returns the list recorded by RaisePluginListChanged, which may be null.
            return this.currentProjectList;
        }

        public IDopList BuildListFromUri(IDopUri uri)
        {
            // The factory may return null; only a non-null list updates the last-browsed setting.
            var list = this.dopListFactory.CreateDopList(uri, this.Description);

            if (list != null)
            {
                Settings.Default.LastBrowsedExternalSelection = list.DopListUri as DopUri;
            }

            return list;
        }

        /// <summary>
        /// Clears the selection.
        /// </summary>
        public void ClearSelection()
        {
            this.controller.Value.ClearSelection();
        }

        /// <summary>
        /// Restores this plugin as the active one.
        /// </summary>
        public void Restore(bool isSelected)
        {
            // Populates on the first restore only, then reselects the last-browsed list when this
            // plugin is the selected one.
            this.PopulateExternalSelections();

            if (isSelected)
            {
                this.controller.Value.RestoreSelectedList();
            }
        }

        public bool BringSelectionIntoCenter()
        {
            return this.controller.Value.PluginNavigator.BringSelectionToCenter(true);
        }

        public void AddToHistory(IDopList dopList)
        {
            // A null list or URI adds nothing, but the history is still pruned and saved.
            if (dopList != null && dopList.DopListUri != null)
            {
                this.historyMap[dopList.DopListUri] = new ExternalSelectionsImportHistoryItem(
                    this, this.externalSelectionHandler, dopList.DopListUri, dopList.Name, DateTime.UtcNow);
            }

            this.CleanHistory();

            this.SaveHistory();
        }

        /// <summary>
        /// Records the list at uri under name, as AddToHistory(IDopList) does for a list.
        /// </summary>
        public void AddToHistory(IDopUri uri, string name)
        {
            // Unlike the list overload, there is no null check, so a null uri makes the dictionary
            // indexer throw ArgumentNullException.
            this.historyMap[uri] = new ExternalSelectionsImportHistoryItem(
                this, this.externalSelectionHandler, uri, name, DateTime.UtcNow);

            this.CleanHistory();

            this.SaveHistory();
        }

        public IProgression AddExternalSelectionAsync(
            string applicationFilePath, IEnumerable<string> files)
        {
            // Materialises the files once so the progression total and the background enumeration
            // see the same set.
            var safeFileSet = files.ToArray();

            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            // The progression counts from 0 to the number of files; returning it with the token
            // source lets the caller watch and cancel the work.
            var progression = new CancellableProgression(cancellationTokenSource, new Progression(0, safeFileSet.Count(), true));

            // Runs on a background task and returns at once; the view model is updated later, from
            // AddExternalSelection.
            taskFactoryHelper.StartNew(
                () => this.AddExternalSelection(applicationFilePath, safeFileSet, progression),
                    cancellationTokenSource.Token);

            return progression;
        }

        public IEnumerable<IExternalSelection> GetAllExternalSelections()
        {
            return this.externalSelectionHandler.GetAllExternalSelections(this.externalSelectionDescriptionFactory);
        }

        public void RaisePluginListChanged(IExternalSelection dopList)
        {
            // A null selection clears currentProjectList but still raises PluginListChanged, so
            // listeners see the deselection too.
            this.CleanHistory();

            if (dopList != null)
            {
                this.AddToHistory(dopList);
                Settings.Default.LastBrowsedExternalSelection = dopList.DopListUri as DopUri;
            }

            this.currentProjectList = dopList;

            var handler = this.PluginListChanged;
            if (handler != null)
            {
                handler(this, new OpticsPro.Interfaces.PluginListChangedEventArgs(this));
            }
        }

        internal static Uri BuildResourceUri(string resource)
        {
            // A WPF pack URI that points into this assembly's Resources folder.
            return new Uri("pack://application:,,,/ExternalSelectionsImportPlugin;component/Resources/" + resource);
        }

        private IEnumerable<IHeaderCommandDescriptor> BuildSortDropDownItems(
            ICommand command)
        {
            // One menu item per SortOrder value, in ascending order of the underlying values as
            // Enum.GetValues returns them, each labelled with the enum's localized description.
            return
                Enum.GetValues(typeof(SortOrder))
                    .OfType<SortOrder>()
                    .Select(x => new SortMenuItemHeaderCommandDescriptor(this.externalSelectionsListViewModel, PelveNex.LocalizationHelpers.LocalizedEnumConverter.GetEnumDescription(x, ", "), command, x))
                    .ToList();
        }

        private void AddExternalSelection(
            string applicationPath, IEnumerable<string> files, CancellableProgression progression)
        {
            IApplication application = null;
            // Without an application path, the selection is named after the product name and major
            // version; with a path, the application's display name is used instead.
            var applicationName = this.dopProductDescription.ProductNameAndMajorVersion;

            if (!string.IsNullOrEmpty(applicationPath))
            {
                application = new Application(applicationPath);
                applicationName = application.DisplayName;
            }

            var externalSelection = this.externalSelectionHandler.CreateExternalSelection(applicationName, applicationPath, this.CreateItems(files), new ExternalSelectionsListDescription(application), progression);

            // Only a finished progression reaches the view model; a cancelled or unfinished run
            // leaves the visible list unchanged.
            if (progression.Status == ProgressionStatus.Finished)
            {
                // The view model is bound to the UI, so the add has to run on the dispatcher
                // thread; the call is synchronous, so the item exists before visibility is
                // re-raised.
                this.dispatcherHelper.DispatchSync(() => this.AddExternalSelectionToViewModel(externalSelection), DispatcherPriority.Normal);
                this.RaiseVisibilityChanged();
                this.dispatcherHelper.DispatchAsync(this.UpdateWidthBinding, DispatcherPriority.Normal, false);
            }
        }

        private void UpdateWidthBinding()
        {
            // Setting each width to 0 and then reapplying the same binding forces the column and
            // list box to re-measure after a new selection is added.
            var widthBindingExpression =
                this.controller.Value.PluginNavigator.OffsetColumn.GetBindingExpression(
                    ColumnDefinition.WidthProperty);

            if (widthBindingExpression != null)
            {
                this.controller.Value.PluginNavigator.OffsetColumn.Width = new GridLength(0);
                this.controller.Value.PluginNavigator.OffsetColumn.SetBinding(ColumnDefinition.WidthProperty, widthBindingExpression.ParentBinding);
            }

            widthBindingExpression =
                this.controller.Value.PluginNavigator.ExternalSelectionsListBox.GetBindingExpression(
                    FrameworkElement.WidthProperty);

            if (widthBindingExpression != null)
            {
                this.controller.Value.PluginNavigator.ExternalSelectionsListBox.Width = 0;
                this.controller.Value.PluginNavigator.ExternalSelectionsListBox.SetBinding(FrameworkElement.WidthProperty, widthBindingExpression.ParentBinding);
            }
        }

        private void AddExternalSelectionToViewModel(IExternalSelection externalSelection)
        {
            this.externalSelectionsListViewModel.AddExternalSelections(externalSelection);
        }

        private IEnumerable<IDopItem> CreateItems(IEnumerable<string> files)
        {
            // Each file path becomes a dopinputitem URI with mode=file; the factory may return
            // several items per file, and these are flattened into one sequence.
            return files.SelectMany(
                x =>
                this.dopItemFactory.CreateDopItems(
                    new DopUri("dopinputitem", x, new DopUriQuery("mode", "file"))));
        }

        private void CleanHistory()
        {
            // ToList copies the stale keys first, because removing from the dictionary while
            // enumerating its Keys would throw.
            this.historyMap.Keys
                .Where(uri => !this.dopListFactory.DopListExists(uri))
                .ToList()
                .ForEach(uri => this.historyMap.Remove(uri));
        }

        private void RestoreHistory()
        {
            // No history has been saved yet.
            if (Settings.Default.History == null)
            {
                return;
            }

            foreach (var historyItem in Settings.Default.History)
            {
                var item = ExternalSelectionsImportHistoryItem.FromSetting(this, this.externalSelectionHandler, historyItem);

                // If the saved history repeats a URI, the later entry wins.
                this.historyMap[item.Uri] = item;
            }
        }

        private void SaveHistory()
        {
            // Only the five newest entries by timestamp are written to the settings; older ones
            // stay in memory until the plugin is discarded.
            Settings.Default.History = this.History.OrderByDescending(x => x.Timestamp).Select(x => x.ToSetting()).Take(5).ToArray();
        }

        private void PopulateExternalSelections()
        {
            // Later restores skip this, so selections added afterwards reach the view model only
            // through AddExternalSelectionToViewModel.
            if (this.isPopulated)
            {
                return;
            }

            this.isPopulated = true;

            this.externalSelectionsListViewModel.CreateAllExternalSelections(this.GetAllExternalSelections());
        }

        private void RegisterEvents()
        {
            this.externalSelectionHandler.Deleted += this.OnExternalSelectionDeleted;
        }

        private void RaiseVisibilityChanged()
        {
            var handler = this.VisibilityChanged;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>
        /// After a deletion the history is pruned and hosts are told to re-check IsVisible, which
        /// is false once the last selection is gone.
        /// </summary>
        private void OnExternalSelectionDeleted()
        {
            this.CleanHistory();
            this.RaiseVisibilityChanged();
        }
    }
}
