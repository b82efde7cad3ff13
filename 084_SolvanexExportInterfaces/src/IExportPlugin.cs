/*
 * Gathers what one export plugin supplies to the host: a description, the command that starts it,
 * and factories for its items, settings control, sessions, tasks and action commands, plus options
 * and a formatter for its progress window. Implementations are shared modules of an exported
 * module type, and IExportService lists them through ExportPlugins.
 */
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Commands;
using Solvanex.Export.Interfaces.ActionCommand;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ProcessingChecker;
using Solvanex.Export.Interfaces.Control;
using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.Tasks;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Export.Interfaces
{
    [ExportModuleType]
    public interface IExportPlugin : ISharedModule
    {
        // Properties
        IDescription Description { get; }

        IExportCommandDescriptor CommandDescriptor { get; }

        IExportItemFactory ExportItemFactory { get; }

        IExportControlFactory ExportControlFactory { get; }

        IExportSessionFactory ExportSessionFactory { get; }

        IExportTaskFactory ExportTaskFactory { get; }

        IActionCommandFactory ActionCommandFactory { get; }

        IProgressionWindowOptions ProgressionWindowOptions { get; }

        IProgressionFormatter ProgressionFormatter { get; }
    }
}
