/*
 * Turns an Open With session into a runnable task that ends by launching the chosen application
 * with image paths as arguments. Create takes one of two paths. If the session exports originals,
 * the source paths go straight into the argument provider and a single launch task runs. Otherwise
 * the processing checker resolves output settings for each item, and each item gets a processing
 * task that writes to a tmp-suffixed path. An OutputFileTaskDecorator then runs those tasks in
 * parallel, renames the outputs and fills the same provider that the launch task reads. Both paths
 * register each item's progression with the status service, and subclasses may replace the
 * provider and the application path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PostSharp.Extensibility;
using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using LandeZa.OpticsPro.Export.OpenWith.Service;
using LandeZa.OpticsPro.Export.OpenWith.Utils;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;

using PelveNex.DopCor.OutputSettings;
using PelveNex.Logger.Extension;

using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.Tasks;
using Solvanex.Export.Interfaces.ProcessingChecker;

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    /// <summary>
    /// Factory to create Open With export tasks.
    /// </summary>
    public class OpenWithExportTaskFactoryBase<TSession> : IExportTaskFactory
        where TSession : IOpenWithSessionBase<IOpenWithItem>
    {
        private readonly IProcessRunner processRunner;
        private readonly IDescription exportPluginDescription;
        /// <summary>
        /// Gives each item's status controller, so the item's row can follow the progression of the
        /// task that handles it.
        /// </summary>
        private readonly IExportStatusService exportStatusService;
        private readonly IProcessingService processingService;
        /// <summary>
        /// Resolves which output settings each item gets; a null answer from it aborts the
        /// processing path.
        /// </summary>
        private readonly IProcessingChecker processingChecker;
        private readonly INoiseCorrectionHelper noiseCorrectionHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenWithExportTaskFactoryBase{TSession}"/> class.
        /// </summary>
        /// <param name="exportStatusService">The service to use to report export progression.</param>
        /// <param name="processingService">The service to use to process the input image.</param>
        /// <param name="processingChecker">The service to use to check if processing must be done.</param>
        /// <param name="noiseCorrectionHelper">The helper to use to initialize noise correction settings if null.</param>
        /// <param name="processRunner">The service to use to start the Open With target application.</param>
        /// <param name="exportPluginDescription">The export plugin description to use to resolve conflicts.</param>
        public OpenWithExportTaskFactoryBase(
            IExportStatusService exportStatusService,
            IProcessingService processingService,
            IProcessingChecker processingChecker,
            INoiseCorrectionHelper noiseCorrectionHelper,
            IProcessRunner processRunner,
            IDescription exportPluginDescription)
        {
            // All six collaborators are required and checked here, so the task-building methods
            // use the fields without null checks.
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
            if (processRunner == null)
            {
                throw new ArgumentNullException("processRunner");
            }
            if (exportPluginDescription == null)
            {
                throw new ArgumentNullException("exportPluginDescription");
            }

            this.exportStatusService = exportStatusService;
            this.processingService = processingService;
            this.processingChecker = processingChecker;
            this.noiseCorrectionHelper = noiseCorrectionHelper;
            this.processRunner = processRunner;
            this.exportPluginDescription = exportPluginDescription;
        }

        /// <summary>
        /// This factory never asks for its tasks to take precedence over others.
        /// </summary>
        public bool IsHighestPriorityTask
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the last occurrence of "tmp" anywhere in the path, compared case-insensitively
        /// under the current culture, not only at the end. For example, C:\img_LandeZa.jpgtmp
        /// becomes C:\img_LandeZa.jpg. No match (-1) or a match at index 0 leaves the path
        /// unchanged.
        /// </summary>
        public static string RemoveTemporaryExtension(string fullOutputPath)
        {
            var extensionIndex = fullOutputPath.LastIndexOf("tmp", StringComparison.CurrentCultureIgnoreCase);
            if (extensionIndex <= 0)
            {
                return fullOutputPath;
            }
            return fullOutputPath.Remove(extensionIndex, "tmp".Length);
        }

        /// <inheritdoc />
        public IExportTask Create(IExportSession exportSession)
        {
            // The cast requires the session to be TSession. ExportOriginalImages alone decides
            // whether the images are processed before the launch.
            var openWithSession = (TSession)exportSession;
            if (openWithSession.ExportOriginalImages)
            {
                return CreateOpenWithTaskNoProcessing(openWithSession);
            }

            return CreateOpenWithTaskWithProcessing(openWithSession);
        }

        /// <summary>
        /// Returns a new provider on each call. Within one task, the stage that fills it and the
        /// launch task that reads it must share this single instance.
        /// </summary>
        protected virtual IOpenWithArgumentProvider CreateApplicationArgumentsProvider(TSession openWithSession)
        {
            return new OpenWithArgumentsProvider();
        }

        /// <summary>
        /// By default the executable is the session application's FileName.
        /// </summary>
        protected virtual string GetApplicationPath(TSession session)
        {
            return session.Application.FileName;
        }

        private IExportTask CreateOpenWithTaskNoProcessing(TSession openWithSession)
        {
            var applicationArgumentsProvider = CreateApplicationArgumentsProvider(openWithSession);
            // Each item's SourcePath is used as both input and output, so the application opens
            // the original files unchanged.
            applicationArgumentsProvider.AddArguments(
                openWithSession.Items.Select(
                    x => new ProcessingResult(
                        x.SourcePath,
                        x.SourcePath)));

            IExportTask launchApplicationTask = new LaunchApplicationTask(processRunner, GetApplicationPath(openWithSession), applicationArgumentsProvider);
            // Every item's status follows the same single launch progression.
            foreach (var openWithItem in openWithSession.Items)
            {
                exportStatusService.GetController(openWithItem).RegisterExportProgression(launchApplicationTask.Progression);
            }

            // The batch progression is given the application, the launch progression and the item
            // count; Count() enumerates Items once more.
            return new BatchTask(
                new OpenWithProgression(
                    openWithSession.Application,
                    new[] { launchApplicationTask.Progression },
                    (uint)openWithSession.Items.Count()),
                launchApplicationTask);
        }

        private IExportTask CreateOpenWithTaskWithProcessing(TSession openWithSession)
        {
            // The checker receives the plugin description, every export item and the session's
            // single output setting, and returns item and output-settings pairs.
            var processingCheckerOutputs = processingChecker.ResolveConflicts(
                exportPluginDescription, 
                openWithSession.ExportItems,
                new[] { openWithSession.OutputSettings });

            // Null from the checker stops the export here: no task is built and the caller
            // receives null.
            if (processingCheckerOutputs == null)
            {
                return null;
            }

            var applicationArgumentsProvider = CreateApplicationArgumentsProvider(openWithSession);
            
            var processingTasks = new List<ProcessingTask>();
            var openWithItems = new List<IOpenWithItem>();
            // Grouping by item gathers every setting the checker resolved for that item.
            foreach (var group in processingCheckerOutputs.GroupBy(x => x.Item))
            {
                var openWithItem = (IOpenWithItem)group.Key;
                // Items without a source path get no processing task, no progression registration
                // and no argument.
                if (string.IsNullOrEmpty(openWithItem.SourcePath))
                {
                    continue;
                }
                //If several output settings cannot be resolved together, the user has accepted the input file as is,
                //or chosen to start a new process for each conflicting output setting.
                openWithItem.OutputSettings = group.Select(x => x.OutputSettings).Single();
                // suffix "tmp" added to generate a non locked temp file
                openWithItem.OutputSettings.FullOutputPath = ImageSaver.GetOutputFilePath(openWithItem.SourcePath, openWithItem.OutputSettings) + "tmp";
                // Single() throws if a group holds more than one setting, so the checker must
                // leave exactly one per item. The output path built just above ends in tmp, which
                // OutputFileTaskDecorator strips after processing.
                var processingTask = new ProcessingTask(openWithItem, openWithItem.OutputSettings, processingService, noiseCorrectionHelper);
                processingTasks.Add(processingTask);
                openWithItems.Add(openWithItem);
                exportStatusService.GetController(openWithItem).RegisterExportProgression(processingTask.Progression);
            }

            // When every item was skipped, null is returned, just as when the check is aborted.
            if (processingTasks.Any())
            {
                // The decorator adds the renamed output paths to the same provider given to the
                // launch task, so the launch can only pass paths that the decorator has added.
                var task = new OutputFileTaskDecorator(processingTasks, applicationArgumentsProvider);
                IExportTask launchApplicationTask = new LaunchApplicationTask(processRunner, GetApplicationPath(openWithSession), applicationArgumentsProvider);
                // The combined progression receives both task progressions plus the decorator's
                // inner parallel-processing progression.
                return new BatchTask(
                    new OpenWithProcessingProgression(openWithSession.Application, new[] { task.Progression, launchApplicationTask.Progression }, task.ProcessingProgression),
                    task,
                    launchApplicationTask);
            }

            return null;
        }
    }
}
