/*
 * Loads the import plug-ins, keeps one of them current and mirrors its list into the selection
 * manager. InitService must run first: it resolves the lazy plug-ins in Order, subscribes to their
 * list and visibility events, and restores the plug-in named in user settings. List changes raised
 * by a plug-in, by SetList or by setting CurrentImportPlugin all go through ChangePluginList. That
 * method clears the other plug-ins' selections, sets the current list and saves the plug-in's
 * name. CloseService unsubscribes, saves the settings and disposes every plug-in.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.PluginBase.Properties;
using PelveNex.Extensibility;
using PelveNex.Extensions;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using PelveNex.Logger.Extension;
using LandeZa.Shared.Core.Aspects;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    [LogInterfaceMethodCalls]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    // 062 and 063 look the manager up by its own type (CurrentImportPlugin, DisableRestore); the
    // part is shared, so every contract gives the same instance.
    [Export]
    public class ImportPluginsManager : IImportPluginsManager
    {
        /// <summary>
        /// Kept unresolved until InitService. ImportPlugins stays null before then, so members that
        /// enumerate it need InitService to have run.
        /// </summary>
        private readonly IEnumerable<Lazy<IImportPlugin>> lazyImportPlugins;
        private readonly IDopSelectionManager selectionManager;
        /// <summary>
        /// Guards ChangePluginList against reentry. A nested call made while a change is in
        /// progress returns at once and does nothing.
        /// </summary>
        private bool isPluginListChanging = false;


        [ImportingConstructor]
        public ImportPluginsManager([ImportMany, NotNull] IEnumerable<Lazy<IImportPlugin>> importPlugins, [NotNull] IDopSelectionManager selectionManager)
        {
            lazyImportPlugins = importPlugins;
            this.selectionManager = selectionManager;
        }

        /// <summary>
        /// Read only by ShouldTrackSelection.
        /// </summary>
        public bool TrackSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Set before InitService (062's OpenWithService, when files come on the command line):
        /// the plug-ins are restored, but none reselects its last list.
        /// </summary>
        public bool DisableRestore
        {
            get;
            set;
        }

        /// <summary>
        /// The plug-in whose list was made current last (the saved name), null when none. Setting
        /// it makes that plug-in's current list the application's current list, as a list change
        /// raised by the plug-in does.
        /// </summary>
        public IImportPlugin CurrentImportPlugin
        {
            // Looks the plug-in up by the saved settings name each time, so it follows
            // ChangePluginList's writes. It returns null before InitService or when no name
            // matches.
            get { return ImportPlugins == null ? null : ImportPlugins.FirstOrDefault(plugin => plugin.Name == CurrentPluginName); }
            // The value must not be null, because BuildCurrentList is called on it before anything
            // else.
            set { ChangePluginList(value, value.BuildCurrentList()); }
        }

        #region IImportPluginsManager members

        /// <summary>
        /// Raised whenever any registered plug-in raises VisibilityChanged; the plug-in is passed
        /// through.
        /// </summary>
        public event Action<IImportPlugin> PluginVisibilityChanged;

        public string CurrentPluginName
        {
            get { return Settings.Default.CurrentImportPlugin; }
        }

        public IEnumerable<IImportPlugin> ImportPlugins
        {
            get;
            private set;
        }


        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // Handlers are removed before Dispose, so events a plug-in raises while it is being
            // disposed no longer reach this manager.
            ImportPlugins.ForEach(UnregisterImportPluginEvents);
            SaveSettings();
            ImportPlugins.ForEach(x => { x.Dispose(); });
        }

        public void InitService()
        {
            // Creates each lazy plug-in here. OrderBy is stable, so plug-ins with equal Order keep
            // their import order, and ToList fixes the result.
            ImportPlugins = lazyImportPlugins.Select(x => x.Value).OrderBy(x => x.Order).ToList();
            ImportPlugins.ForEach(RegisterImportPluginEvents);
            // Runs after subscribing, so list changes raised during Restore already reach
            // OnPluginListChanged.
            RestoreLastList();
        }

        public IEnumerable<IImportHistoryItem> GetHistory(int count)
        {
            // Items are sorted by their own CompareTo. ImportHistoryItem compares other to this,
            // which sorts newest first: with entries at 10:00 and 11:00, the 11:00 entry comes
            // first and Take(1) keeps only it.
            return ImportPlugins.SelectMany(plugin => plugin.History, (plugin, item) => new { plugin, item }).OrderBy(p => p.item).Select(p => p.item).Take(count);
        }

        public IEnumerable<IImportHistoryItem> GetHistory(string listType, int count)
        {
            // Keeps only entries whose URI scheme equals listType, then sorts and truncates the
            // same way as the overload above.
            return ImportPlugins.SelectMany(plugin => plugin.History, (plugin, item) => new { plugin, item })
                .Where(p => p.item.Uri.Scheme == listType)
                .OrderBy(p => p.item).Select(p => p.item).Take(count);
        }

        public void SetList(IImportPlugin plugin, PelveNex.Uri.IDopUri uri)
        {
            // The list is built first so it can be compared with the current one. An equal list
            // skips both the change and Restore, but the selection is still centered.
            IDopList dopList = plugin.BuildListFromUri(uri);
            if (selectionManager.CurrentList == null || !selectionManager.CurrentList.Equals(dopList))
            {
                ChangePluginList(plugin, dopList);
                plugin.Restore(true);
            }
            else
            {
                Log.Helper.PluginBase().Debug("Trying to set the same list twice: {0}", uri.ToString());
            }
            plugin.BringSelectionIntoCenter();
        }

        public void ClearSelectedList()
        {
            ImportPlugins.ForEach(x => x.ClearSelection());
        }

        #endregion

        #region private methods

        /// <summary>
        /// Picks the saved plug-in, or else the first in Order, and calls Restore on every plug-in.
        /// Only that plug-in gets true, and only when DisableRestore is false. For plug-ins A, B
        /// and C with "B" saved, A gets false, B true and C false. With no plug-ins, nothing
        /// happens.
        /// </summary>
        private void RestoreLastList()
        {
            IImportPlugin lastPlugin = null;
            string lastPluginName = Settings.Default.CurrentImportPlugin;

            if (!string.IsNullOrEmpty(lastPluginName))
            {
                lastPlugin = ImportPlugins.FirstOrDefault(plugin => plugin.Name == lastPluginName);
            }

            if (lastPlugin == null)
            {
                lastPlugin = ImportPlugins.FirstOrDefault();
            }

            if (lastPlugin != null)
            {
                foreach (var importPlugin in ImportPlugins)
                {
                    bool isLastPlugin = importPlugin == lastPlugin && !DisableRestore;
                    importPlugin.Restore(isLastPlugin);

                }
                lastPlugin.BringSelectionIntoCenter();
            }

        }

        private void RegisterImportPluginEvents(IImportPlugin plugin)
        {
            plugin.PluginListChanged += OnPluginListChanged;
            plugin.VisibilityChanged += OnPluginVisibilityChanged;
        }

        private void UnregisterImportPluginEvents(IImportPlugin plugin)
        {
            plugin.PluginListChanged -= OnPluginListChanged;
            plugin.VisibilityChanged -= OnPluginVisibilityChanged;
        }

        /// <summary>
        /// For a list equal to the current one, no selection is cleared and nothing is saved.
        /// Otherwise the other plug-ins are cleared before CurrentList is set, and only then is the
        /// name stored and saved.
        /// </summary>
        private void ChangePluginList(IImportPlugin plugin, IDopList list)
        {
            if (isPluginListChanging)
            {
                return;
            }

            try
            {
                isPluginListChanging = true;
                if (selectionManager.CurrentList == null || !selectionManager.CurrentList.Equals(list))
                {
                    ImportPlugins.Where(p => p != plugin).ForEach(ba => ba.ClearSelection());

                    selectionManager.CurrentList = list;

                    Settings.Default.CurrentImportPlugin = plugin.Name;
                    SaveSettings();
                }
            }
            finally
            {
                // Resets in finally, so an exception thrown while setting CurrentList or saving
                // does not block later changes.
                isPluginListChanging = false;
            }
        }

        public bool ShouldTrackSelection(IImportPlugin plugin)
        {
            // True only when tracking is on and the plug-in is the one saved as current.
            return TrackSelection && CurrentPluginName == plugin.Name;
        }

        private void OnPluginListChanged(object sender, PluginListChangedEventArgs args)
        {
            Log.Helper.PluginBase().Trace(() => "ImportPluginsManager - OnPluginListChanged event handler");
            IImportPlugin plugin = args.ImportPlugin;
            if (plugin != null)
            {
                // A rename changes the current list in place and then replaces it with a newly
                // built list. It bypasses ChangePluginList, so no selections are cleared and no
                // settings are saved, and it expects CurrentList to be set.
                if (args.Action == ListChangeAction.ListRenamed)
                {
                    selectionManager.CurrentList.Rename(args.NewValue);
                    selectionManager.CurrentList = plugin.BuildCurrentList();
                }
                else
                {
                    ChangePluginList(plugin, plugin.BuildCurrentList());
                }
            }
        }

        private void OnPluginVisibilityChanged(IImportPlugin plugin)
        {
            RaisePluginVisibilityChanged(plugin);
        }

        private void RaisePluginVisibilityChanged(IImportPlugin plugin)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot leave a null to invoke.
            var h = PluginVisibilityChanged;
            if (h != null) h(plugin);
        }

        private void SaveSettings()
        {
            // Writes the user-scoped values, including CurrentImportPlugin, to the user's settings
            // store.
            Settings.Default.Save();
        }
        #endregion
    }
}
