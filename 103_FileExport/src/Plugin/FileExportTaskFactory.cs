/*
 * Turns a file-export session into a runnable task. Create takes the session's enabled output
 * settings and asks the processing checker first to validate the output paths, then to resolve
 * conflicts. It groups the checker's outputs by export item, and each item gets one ProcessingTask
 * covering all its settings, registered with that item's status controller. All tasks are wrapped
 * in one ParallelTask. Null is returned when validation fails, when conflict resolution yields
 * null or when no tasks result, so callers must handle a null task.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.ProcessingChecker;
using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.Tasks;
using FileExport.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace FileExport.Plugin
{
    class FileExportTaskFactory : IExportTaskFactory
    {
        #region Fields

        private readonly IExportStatusService exportStatusService;

        private readonly IProcessingService processingService;

        private readonly IProcessingChecker processingChecker;

        private readonly INoiseCorrectionHelper noiseCorrectionHelper;
        private readonly IDescription exportPluginDescription;
        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Every dependency is required, and a null argument throws ArgumentNullException naming
        /// it.
        /// </summary>
        public FileExportTaskFactory(
            IExportStatusService exportStatusService, 
            IProcessingService processingService, 
            IProcessingChecker processingChecker,
            INoiseCorrectionHelper noiseCorrectionHelper, IDescription exportPluginDescription)
        {
            if (exportStatusService == null)
            {
                throw new ArgumentNullException("exportStatusService");
            }

            if (processingService == null)
            {
                throw new ArgumentNullException("processingService");
            }

            if (processingChecker == null)
            {
                throw new ArgumentNullException("processingChecker");
            }

            if (noiseCorrectionHelper == null)
            {
                throw new ArgumentNullException("noiseCorrectionHelper");
            }

            if (exportPluginDescription == null)
            {
                throw new ArgumentNullException("exportPluginDescription");
            }

            this.exportStatusService = exportStatusService;
            this.processingService = processingService;
            this.processingChecker = processingChecker;
            this.noiseCorrectionHelper = noiseCorrectionHelper;
            this.exportPluginDescription = exportPluginDescription;
        }

        #endregion
        #region Properties

        #region IExportTaskFactory implementation


        /// <summary>
        /// Returns false unconditionally, so tasks from this factory are never flagged as highest
        /// priority.
        /// </summary>
        public bool IsHighestPriorityTask
        {
            get { return false; }
        }

        #endregion // IExportTaskFactory implementation

        #endregion // Properties
        #region Methods

        #region IExportTaskFactory Members

        public IExportTask Create(IExportSession exportSession)
        {
            // This is a direct cast: a session that is not an IFileExportSession throws
            // InvalidCastException.
            IFileExportSession session = (IFileExportSession)exportSession;
            // Disabled outputs are dropped before validation. ToArray runs the filter once, so
            // both checker calls see the same set.
            IFileOutputSettings[] outputSettings = session.OutputSettingsCollection.Where(x => x.Enabled).ToArray();

            bool isValid = this.processingChecker.ValidateOutputPath(outputSettings, session.ExportItems);

            if (!isValid)
            {
                return null;
            }

            // A null result ends creation with no task. An empty sequence instead passes through
            // and is caught by the empty-task check below.
            IEnumerable<IProcessingCheckerOutput> result = this.processingChecker.ResolveConflicts(exportPluginDescription, session.ExportItems, outputSettings);
            if (result == null)
            {
                return null;
            }

            IList<IExportTask> tasks = new List<IExportTask>();

            // Grouping merges several checker outputs for the same item. For example, item A with
            // JPEG and TIFF outputs and item B with one JPEG output give two ProcessingTasks: A
            // with two settings and B with one.
            foreach (IGrouping<Solvanex.Export.Interfaces.ExportItem.IExportItem, IProcessingCheckerOutput> group in result.GroupBy(x => x.Item))
            {
                IExportTask exportTask = new ProcessingTask(group.Key, group.Select(x => x.OutputSettings), this.processingService, this.noiseCorrectionHelper);
                tasks.Add(exportTask);
                // Each task's progression is registered with its item's controller as soon as the
                // task is created, before the ParallelTask is even constructed.
                IExportStatusController statusController = exportStatusService.GetController(group.Key);
                statusController.RegisterExportProgression(exportTask.Progression);
            }

            // This is reached when the checker returned an empty sequence, and the caller then
            // gets null rather than an empty ParallelTask.
            if (!tasks.Any())
            {
                return null;
            }
            return new ParallelTask(tasks);
        }

        #endregion

        #endregion
    }
}
