/*
 * Contract for an import source in the import tab. A plugin supplies an icon, a name, an Order for
 * sorting, a header and a WPF view. It builds a DopUri from a source string and lists from its
 * current state or from a URI, and it records named URIs in its history. Events report changes to
 * its plugin list and to its visibility, and the plugin is disposable.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Windows.Media;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;

    [ExportModuleType]
    public interface IImportPlugin: IDisposable, ISharedModule {
        event PluginListChangedHandler PluginListChanged;
        event Action<IImportPlugin> VisibilityChanged;
        bool IsVisible { get; }
        IEnumerable<IImportHistoryItem> History { get; }
        ImageSource Icon { get; }
        string Name { get; }
        uint Order { get; }
        IHeaderDescriptor HeaderDescriptor { get; }
        Control View { get; }
        IDopUri BuildUri(string source);
        IDopList BuildCurrentList();
        IDopList BuildListFromUri(IDopUri uri);
        void AddToHistory(IDopUri uri, string name);
        void ClearSelection();
        void Restore(bool isSelectedPlugin);
        bool BringSelectionIntoCenter();
    }
}
