/*
 * Defines a shared-module contract that exposes two observable lists of export command view models
 * and a settable reference to the last used embedded export.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Collections.ObjectModel;

namespace Solvanex.Export
{
    [ExportModuleType]
    public interface IExportCommandsViewModel : ISharedModule
    {
        ObservableCollection<ExportPluginViewModel> ExportCommands { get; }

        ObservableCollection<ExportPluginViewModel> EmbeddedExportCommands { get; }

        ExportPluginViewModel LastUsedEmbeddedExport { get; set; }
    }
}
