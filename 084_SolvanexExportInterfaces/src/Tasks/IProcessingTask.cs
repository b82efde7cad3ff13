/*
 * An export task for a single item that records saved images, keyed by the output settings used,
 * with a string value for each.
 */
using System.Collections.Generic;
using Solvanex.Export.Interfaces.ExportItem;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace Solvanex.Export.Interfaces.Tasks
{
    public interface IProcessingTask : IExportTask
    {
        // Properties
        IExportItem ExportItem { get; }

        IDictionary<IFileOutputSettings, string> SavedImages { get; }
    }
}
