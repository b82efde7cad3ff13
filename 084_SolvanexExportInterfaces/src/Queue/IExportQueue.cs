/*
 * Shared module holding the export jobs: jobs are added and removed one by one, cancelled singly
 * or all together, and the whole queue can be cleared.
 */
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.Export.Interfaces.Job;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Interfaces.Queue
{
    [ExportModuleType]
    public interface IExportQueue : ISharedModule
    {
        // Properties
        IEnumerable<IExportJob> ExportJobs { get; }

        // Methods
        void EnqueueJob(IExportJob job);

        void DequeueJob(IExportJob job);

        void CancelJob(IExportJob job);

        void CancelAll();

        void Clear();
    }
}
