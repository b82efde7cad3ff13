/*
 * Exposes a file-system browser as an import plugin. It turns the directory selected in the tree
 * into a list URI, asks the list factory to create the list, and keeps a map of recent lists that
 * is persisted in user settings. The constructor restores that history before anything else. The
 * view controller is created lazily on first access to FileSystemPluginViewController, and View
 * and the selection methods go through that getter. Each history change rewrites the settings with
 * the five newest entries, and selection and rename events coming back from the view controller
 * surface as PluginListChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.UI;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using ImportHistoryItem = LandeZa.OpticsPro.PluginBase.Import.ImportHistoryItem;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Plugin
{
    /// <summary>
    /// With CreationPolicy.Shared, MEF hands every importer the same instance, so the history map
    /// and the lazily built view controller are shared.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared), ExportModuleType("FileSystemPlugin", typeof(IImportPlugin))]
    internal class FileSystemPlugin : IImportPlugin
    {
        #region Members

        /// <summary>
        /// Keys go through DopUri.IgnoreQueryEqualityComparer, so URIs that this comparer treats as
        /// equal share one entry, and a later AddToHistory replaces the earlier item.
        /// </summary>
        private readonly Dictionary<IDopUri, IImportHistoryItem> historyMap = new Dictionary<IDopUri, IImportHistoryItem>(new DopUri.IgnoreQueryEqualityComparer());
        private readonly IImportPluginsManager pluginsManager;
        private readonly IDopListFactory dopListFactory;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly IApplicationPaths applicationPaths;
        private readonly IDopProductDescription dopProductDescription;

        /// <summary>
        /// Null until the FileSystemPluginViewController getter first succeeds; if construction
        /// throws, it stays null and the next access tries again.
        /// </summary>
        private FileSystemPluginViewController viewController;

        #endregion

        #region Constructor

        /// <summary>
        /// MEF calls this constructor and supplies DispatcherHelper.Instance, so the internal
        /// overload can be given a different dispatcher helper.
        /// </summary>
        [ImportingConstructor]
        public FileSystemPlugin(IImportPluginsManager pluginsManager, IDopListFactory dopListFactory, IApplicationPaths applicationPaths, IDopProductDescription dopProductDescription)
            : this(pluginsManager, dopListFactory, DispatcherHelper.Instance, applicationPaths, dopProductDescription)
        {
        }

        /// <summary>
        /// The [NotNull] contracts reject null arguments before any field is assigned.
        /// </summary>
        internal FileSystemPlugin([NotNull] IImportPluginsManager pluginsManager, [NotNull] IDopListFactory dopListFactory, [NotNull] IDispatcherHelper dispatcherHelper, [NotNull] IApplicationPaths applicationPaths, [NotNull] IDopProductDescription dopProductDescription)
        {
            this.pluginsManager = pluginsManager;
            this.dopListFactory = dopListFactory;
            this.dispatcherHelper = dispatcherHelper;
            this.applicationPaths = applicationPaths;
            this.dopProductDescription = dopProductDescription;

            // Initialize plugin
            HeaderDescriptor = new HeaderDescriptor(Resources.DisplayName);
            Description = new DopFolderListDescription();

            // Restore history
            RestoreHistory();
        }

        #endregion

        #region IImportPlugin implementation

        public IHeaderDescriptor HeaderDescriptor { get; private set; }

        public Control View
        {
            get { return FileSystemPluginViewController.PluginNavigator; }
        }

        #endregion

        public FileSystemPluginViewController FileSystemPluginViewController
        {
            get
            {
                // Lazy creation: the controller builds the tree view and its view model in its own
                // constructor.
                if (viewController == null)
                {
                    try
                    {
                        viewController = new FileSystemPluginViewController(pluginsManager, this, this.dispatcherHelper, applicationPaths, dopProductDescription);
                    }
                    catch (Exception ex)
                    {
                        // The failure is only logged, so the getter returns null and the next
                        // access retries construction.
                        FSImportPluginLogExtension.FSImportPlugin(Log.Helper).Error(ex, () => "Selecting directory stored in user settings threw an exception");                        
                    }
                }

                return viewController;
            }
        }

        public event PluginListChangedHandler PluginListChanged;

        #region IImportPlugin implementation

        public IDopListDescription Description { get; private set; }
        public void Dispose()
        {
            // Persists every setting changed during the session, including History and
            // LastBrowsedPath.
            Settings.Default.Save();
        }

        public IDopUri BuildUri(string source)
        {
            // A raw source string becomes a directory-list URI without a DisplayName query.
            return BuildDopUri("dopdirectorylist", source);
        }

        public IDopList BuildCurrentList()
        {
            FSImportPluginLogExtension.FSImportPlugin(Log.Helper).Trace(() => "Build current dop list");
            // This reads the field directly and does not go through
            // FileSystemPluginViewController, so if the view has never been built there is no
            // current directory and null is returned below.
            var currentDirectory = this.viewController?.GetCurrentDirectory();
            if (currentDirectory == null)
            {
                FSImportPluginLogExtension.FSImportPlugin(Log.Helper).Error(() => "Building current dop list failed - current directory model is null");
                return null;
            }

            try
            {
                IDopUri uri;
                var displayName = currentDirectory.Label;
                // Picks the URI kind. For example, a Special entry with FullPath "C:\Foo" gives
                // scheme "dopmemorylist" with path "localhost/C:\Foo". A Browsable entry always
                // maps to the Desktop folder. Any other entry gets a directory URI carrying its
                // label as DisplayName.
                if (currentDirectory.EntryType == DirectoryModel.DirectoryType.Special || !currentDirectory.CanBrowseFiles)
                {
                    // We don't retain anything specific here, so just name it by its path
                    uri = BuildDopUri("dopmemorylist", string.Format("localhost/{0}", currentDirectory.FullPath));
                }
                else if (currentDirectory.EntryType == DirectoryModel.DirectoryType.Browsable)
                {
                    // The selected entry's own path is not used here, and no display name is
                    // attached.
                    uri = BuildDirectoryUri(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                }
                else
                {
                    uri = BuildDirectoryUri(currentDirectory.FullPath, displayName);
                }

                var dopList = dopListFactory.CreateDopList(uri, Description);

                if (dopList != null)
                {
                    // History is keyed by the directory model's own Uri, not by the URI built
                    // above; AddToHistory also saves the settings.
                    AddToHistory(currentDirectory.Uri, displayName);
                }

                return dopList;
            }
            catch (Exception ex)
            {
                // An exception is treated like a missing selection: it is logged and null is
                // returned.
                FSImportPluginLogExtension.FSImportPlugin(Log.Helper).Error(ex, () => "Building current dop list failed - an exception was thrown" );
                return null;
            }
        }

        public IDopList BuildListFromUri(IDopUri uri)
        {
            // The "as" cast stores null for any URI that is not a DopUri, which clears the last
            // browsed path. It is written even when list creation fails, and RestoreSelectedList
            // reads it later.
            Settings.Default.LastBrowsedPath = uri as DopUri;
            var list = dopListFactory.CreateDopList(uri, Description);
            if (list != null)
            {
                AddToHistory(uri, list.Name);
            }

            // Saving runs even when the list is null, so the stored history still reflects the
            // pruning done by reading History.
            SaveHistory();

            return list;
        }

        public bool BringSelectionIntoCenter()
        {
            return FileSystemPluginViewController.PluginNavigator.BringSelectionIntoCenter(true);
        }

        public bool IsVisible
        {
            get { return true; }
        }

        public void Restore(bool isSelectedPlugin)
        {
            FileSystemPluginViewController.RestoreSelectedList(isSelectedPlugin);
        }

        public void ClearSelection()
        {
            FileSystemPluginViewController.ClearSelection();
        }

        public IEnumerable<IImportHistoryItem> History
        {
            get
            {
                // Reading History first prunes entries whose list no longer exists, so both
                // callers and SaveHistory see only live lists. The returned Values is a live view
                // of the map.
                CleanHistory();
                return historyMap.Values;
            }            
        }

        public event Action<IImportPlugin> VisibilityChanged;

        #endregion

        public void AddToHistory([NotNull] IDopUri uri, [Required] string name)
        {
            // The timestamp is UTC; an existing entry under an equal key is replaced, which moves
            // it to the front of the newest-first order.
            historyMap[uri] = new ImportHistoryItem(this, uri, name, DateTime.UtcNow);
            SaveHistory();
        }

        internal static Uri BuildResourceUri(string resource) => new Uri(string.Format("pack://application:,,,/FileSystemImportPlugin;component/Resources/{0}", resource));

        internal void RaisePluginListChanged()
        {
            // Without subscribers, raising is a no-op.
            if (PluginListChanged != null)
            {
                PluginListChanged(this, new PluginListChangedEventArgs(this));
            }
        }

        internal void RaisePluginListRenamed(string newListName)
        {
            if (PluginListChanged != null)
            {
                // A rename carries the new list name, which comes from the tree view model's
                // SelectedItemName.
                PluginListChanged(this, new PluginListChangedEventArgs(this, ListChangeAction.ListRenamed, newListName));
            }
        }

        public ImageSource Icon
        {
            get { return Description.Icon; }
        }

        public string Name { get { return "FileSystemImportPlugin";} }

        public uint Order { get { return 10; } }

        private DopUri BuildDopUri(string scheme, string path, string displayName = null)
        {
            // DisplayName is added as a query only when it is non-empty, so null and "" give the
            // same bare URI.
            return string.IsNullOrEmpty(displayName) ? new DopUri(scheme, path) : new DopUri(scheme, path, new DopUriQuery("DisplayName", displayName));
        }

        private IDopUri BuildDirectoryUri(string path, string displayName = null)
        {
            return BuildDopUri("dopdirectorylist", path, displayName);
        }

        private void SaveHistory()
        {
            // Keeps only the five newest entries. For example, with seven live entries the two
            // oldest are dropped from settings, but they stay in the in-memory map until the next
            // start.
            Settings.Default.History = History.OrderByDescending(h => h.Timestamp).Select(h => h.ToSetting()).Take(5).ToArray();
        }

        private void RestoreHistory()
        {
            // When nothing has been saved yet, history starts empty.
            if (Settings.Default.History == null) return;

            foreach (var h in Settings.Default.History.Select(setting => ImportHistoryItem.FromSetting(this, setting)))
            {
                // Assigning through the indexer means a duplicate key in settings keeps the later
                // item.
                historyMap[h.Uri] = h;
            }            
        }

        private void CleanHistory()
        {
            // ToList materialises the keys first, because removing from the dictionary while
            // enumerating Keys would throw InvalidOperationException.
            historyMap.Keys.Where(uri => !dopListFactory.DopListExists(uri)).ToList().ForEach(uri => historyMap.Remove(uri));
        }
    }
}
