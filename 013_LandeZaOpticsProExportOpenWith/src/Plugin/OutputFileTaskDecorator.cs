/*
 * Wraps parallel processing tasks so that, once they finish, each tmp-suffixed output is moved to
 * its final name and the final paths become launch arguments. PostExecute runs the base step, then
 * renames the files, then marks the progression Finished. A locked file is retried up to ten
 * times, 300 ms apart. An I/O or access failure deletes that temp file and is collected, so the
 * remaining images still get renamed. The collected failures are reported together as one
 * AggregateException on the progression.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using LandeZa.OpticsPro.Export.OpenWith.Service;
using LandeZa.OpticsPro.Export.OpenWith.Utils;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.DopCor.OutputSettings;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;

using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.Tasks;

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    internal class OutputFileTaskDecorator : TaskDecorator
    {
        /// <summary>
        /// Attempts per file. Together with RenameDelay, a locked file can be waited on for up to 9
        /// × 300 ms = 2.7 s across the ten tries.
        /// </summary>
        private const int MaxRenameAttempts = 10;
        private const int RenameDelay = 300;

        private readonly IEnumerable<IProcessingTask> processingTasks;
        private readonly IOpenWithArgumentProvider applicationArgumentsProvider;

        /// <summary>
        /// Processing tasks are wrapped in a ParallelTask and chained to the internal constructor.
        /// The same task list is kept so SavedImages can be read after execution.
        /// </summary>
        public OutputFileTaskDecorator(IEnumerable<IProcessingTask> processingTasks, IOpenWithArgumentProvider applicationArgumentsProvider  )
            :this(new ParallelTask(processingTasks))
        {
            if (processingTasks == null)
            {
                throw new System.ArgumentNullException("processingTasks");
            }
            if (applicationArgumentsProvider == null)
            {
                throw new System.ArgumentNullException("applicationArgumentsProvider");
            }
            this.processingTasks = processingTasks;
            this.applicationArgumentsProvider = applicationArgumentsProvider;
        }

        internal OutputFileTaskDecorator(ParallelTask decoratedTask )
            : base(decoratedTask, new OutputFileProgressionDecorator(decoratedTask.Progression))
        {
            // The parallel task's progression must implement IMultipleProgression, or this cast
            // throws. It is exposed so the factory can feed it into the combined progression.
            this.ProcessingProgression = (IMultipleProgression) decoratedTask.Progression;
        }

        public IMultipleProgression ProcessingProgression { get; set; }

        protected override void PostExecute()
        {
            // Renaming waits for the base post-execution step. Finished is set last, after any
            // rename error has been recorded on the progression.
            base.PostExecute();
            this.TryRenameFiles();
            ((OutputFileProgressionDecorator)Progression).SetStatus(ProgressionStatus.Finished);
        }

        private string RenameFile(IFileOutputSettings outputSettings, string savedImagePath)
        {
            // The final path is the saved path without its tmp suffix. With unique naming and an
            // existing file at that path, the settings' path is stripped too and a unique path is
            // generated. Otherwise OutputFileSettings.OverwriteOutputFile is passed to the move.
            var savedImageFinalPath = OpenWithExportTaskFactory.RemoveTemporaryExtension(savedImagePath);
            if (outputSettings.UseUniqueNaming && File.Exists(savedImageFinalPath))
            {
                outputSettings.FullOutputPath = OpenWithExportTaskFactory.RemoveTemporaryExtension(outputSettings.FullOutputPath);
                savedImageFinalPath = ImageSaver.GetUniqueOutputFilePath(savedImageFinalPath, outputSettings, Enumerable.Empty<string>());                
            }

            // The UnauthorizedAccessException thrown here is handled by TryRenameFiles in the same
            // way as an I/O failure.
            if (!IsFileWritable(savedImageFinalPath))
            {
                throw new UnauthorizedAccessException(savedImageFinalPath);
            }

            FileHelper.Instance.MoveFile(savedImagePath, savedImageFinalPath, outputSettings.OverwriteOutputFile);
            return savedImageFinalPath;
        }

        private bool IsFileWritable(string fileName)
        {
            // A missing target counts as writable. An existing target needs Write permission and
            // must not have the ReadOnly attribute.
            if (File.Exists(fileName))
            {
                var permission = new FileIOPermission(FileIOPermissionAccess.Write, fileName);
                if (!SecurityManager.IsGranted(permission) || File.GetAttributes(fileName).HasFlag(FileAttributes.ReadOnly))
                {
                    return false;
                }
            }

            return true;
        }

        private string TryRenameFile(IFileOutputSettings outputSettings, string savedImage)
        {
            // Only IOException is caught inside the loop; any other exception, including
            // UnauthorizedAccessException, leaves on the first attempt.
            for (int attempt = 0; attempt < MaxRenameAttempts; attempt++)
            {
                try
                {
                    return RenameFile(outputSettings, savedImage);
                }
                catch (IOException e)
                {
                    Log.Helper.OpenWith().Error(e, "Cannot rename the processed file {0} (attempt #{1})", savedImage, attempt + 1);
                    // Retries only when the file is locked and attempts remain. At attempt 9, the
                    // tenth try, the exception is logged and rethrown.
                    if (!FileHelper.Instance.IsFileLocked(e) || attempt >= MaxRenameAttempts - 1)
                    {
                        Log.Helper.OpenWith().Error(e, "Could not rename the processed file {0}", savedImage);
                        throw;
                    }

                    // Delay the next attempt
                    Thread.Sleep(RenameDelay);
                }
            }

            return null;
        }

        private void TryRenameFiles()
        {
            var results = new List<ProcessingResult>();
            var exceptions = new List<Exception>();
            // Tasks with null SavedImages are skipped. Each entry pairs the output settings (Key)
            // with the temp path (Value).
            foreach (var processingTask in this.processingTasks.Where(t => t.SavedImages != null))
            {
                foreach (var savedImage in processingTask.SavedImages)
                {
                    try
                    {
                        var outputPath = TryRenameFile(savedImage.Key, savedImage.Value);
                        // Only non-empty final paths become arguments, each paired with the item's
                        // source path.
                        if (!string.IsNullOrEmpty(outputPath))
                        {
                            results.Add(new ProcessingResult(processingTask.ExportItem.SourcePath, outputPath));
                        }
                    }
                    catch (Exception e)
                    {
                        // Per-image I/O and access failures remove the temp file and record the
                        // item's name and source path. Any other exception aborts the whole rename
                        // pass.
                        if (e is IOException || e is UnauthorizedAccessException)
                        {
                            FileHelper.Instance.TryDeleteFile(savedImage.Value);
                            exceptions.Add(new ProcessingException(e, processingTask.ExportItem.Name, processingTask.ExportItem.SourcePath));
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }

            // Arguments are added even when some images failed, so the application still opens the
            // files that were renamed successfully.
            this.applicationArgumentsProvider.AddArguments(results.ToList());
            if (exceptions.Count > 0)
            {
                ((OutputFileProgressionDecorator)Progression).SetError(new AggregateException(exceptions));
            }
        }
    }
}
