/*
 * Service that coordinates the import plugins. It exposes the plugins and the current plugin's
 * name, sets or clears the selected list from a plugin and a URI, and returns history entries
 * limited to a count, optionally filtered by list type. Selection tracking has a global switch and
 * a per-plugin check.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    using System;
    using System.Collections.Generic;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IImportPluginsManager: IService {
        event Action<IImportPlugin> PluginVisibilityChanged;
        string CurrentPluginName { get; }
        IEnumerable<IImportPlugin> ImportPlugins { get; }
        bool TrackSelection { get; set; }
        IEnumerable<IImportHistoryItem> GetHistory(int count);
        IEnumerable<IImportHistoryItem> GetHistory(string listType, int count);
        void SetList(IImportPlugin plugin, PelveNex.Uri.IDopUri uri);
        void ClearSelectedList();
        bool ShouldTrackSelection(IImportPlugin plugin);
    }
}
