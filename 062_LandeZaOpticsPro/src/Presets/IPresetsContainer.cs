using System.Collections.Generic;
using System.Collections.Specialized;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces.UI.Presets
{
    /// <summary>
    /// The presets as the menus and lists show them: a container (IsContainer) whose items are the
    /// preset categories (themselves containers) and their presets, kept in step with the preset
    /// service (the collection raises its changes).
    /// </summary>
    [ExportModuleType]
    public interface IPresetsContainer : IPresetDisplayInfo, IEnumerable<IPresetDisplayInfo>, INotifyCollectionChanged, ISharedModule
    {
    }
}
