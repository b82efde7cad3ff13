/*
 * Shared module that checks output paths for a set of items and settings, and resolves naming
 * conflicts into per-item results.
 */
using System.Collections.Generic;
using Solvanex.Export.Interfaces.ExportItem;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Interfaces.ProcessingChecker
{
    [ExportModuleType]
    public interface IProcessingChecker : ISharedModule
    {
        bool ValidateOutputPath(IEnumerable<IFileOutputSettings> settings,
            IEnumerable<IExportItem> items);

        IEnumerable<IProcessingCheckerOutput> ResolveConflicts(
            IDescription exportPluginDescription,
            IEnumerable<IExportItem> allItems, IEnumerable<IFileOutputSettings> settings);
    }

    /// <summary>
    /// One resolution result: the item, the settings applied, and flags for a clash or for an
    /// output named like its input.
    /// </summary>
    public interface IProcessingCheckerOutput
    {
        // Properties
        IExportItem Item { get; }

        bool HasSameNameAsInput { get; }

        bool HasConflict { get; }

        IFileOutputSettings OutputSettings { get; }
    }
}
