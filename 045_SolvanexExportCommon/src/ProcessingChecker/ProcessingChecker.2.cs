/*
 * Checks a batch of export items before processing starts. ValidateOutputPath collects the
 * distinct output paths and runs an existence condition and then a permission condition on their
 * folders, stopping at the first failure. ResolveConflicts walks the same distinct paths and asks
 * the file existence resolvers how to treat each target file. When the answer is a new name, the
 * matching items' output settings are rewritten and the paths are scanned again, until a full pass
 * needs no renaming. Both methods use the folder system manager, which is assigned through
 * SetFolderSystemManager rather than the constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Dop.Core.IO.Abstractions;
using Solvanex.Export.Common.Log;
using Solvanex.Export.Common.Properties;
using Solvanex.Export.Common.ProcessingChecker.Utils;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ProcessingChecker;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.OutputSettings.File;
using LandeZa.OpticsPro.Interfaces.OutputSettings.File.Embedded;
using LandeZa.OpticsPro.Interfaces.OutputSettings.File.Settings;
using LandeZa.OpticsPro.Interfaces.OutputSettings.File.Embedded.Identification;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.Logger.Aspects;
using PostSharp.Patterns.Contracts;
using LandeZa.OpticsPro.Interfaces.MainWindow;

namespace Solvanex.Export.Common.ProcessingChecker
{

    public partial class ProcessingChecker : IProcessingChecker
    {
        #region Fields
        private readonly IProcessingService processingService;
        private readonly IProcessingNotificationService notificationService;
        private readonly IMainWindowService mainWindowService;

        #endregion Fields

        #region Constructors
        /// <summary>
        /// The logging aspect writes a debug entry for each construction, without parameters.
        /// </summary>
        [LogMessage(
             "Constructor : {methodName}", Level = LogLevel.Debug, WithParameters = false, WithReturnValue = false,
             Options = LogOptions.UseOnlyClassName,
             Domain = "Domain")]
        public ProcessingChecker(
            [NotNull] IProcessingNotificationService notificationService,
            [NotNull] IProcessingService processingService,
            [NotNull] IMainWindowService mainWindowService)
        {
            #region Contract
            if(notificationService == null)
            {
                throw new ArgumentNullException("notificationService");
            }
            if(processingService == null)
            {
                throw new ArgumentNullException("processingService");
            }
            if(mainWindowService == null)
            {
                throw new ArgumentNullException("mainWindowService");
            }
            #endregion Contract

            this.notificationService = notificationService;
            this.processingService = processingService;
            this.mainWindowService = mainWindowService;
        }

        #endregion Constructors

        #region IProcessingChecker Members
        public bool ValidateOutputPath([NotNull, NotTested] IEnumerable<IFileOutputSettings> fileOutputSettings, [NotNull, NotTested] IEnumerable<IExportItem> exportItems)
        {
            bool result = true;

            var checkPathExistCondition = new CheckFolderExistsCondition(folderSystemManager, notificationService);
            var checkPathPermissionsCondition = new CheckFolderPermissionsCondition(folderSystemManager, notificationService);

            IEnumerable<FileOutputPath> uniqueOutputPaths = this.GetUniqueOutputPaths(exportItems, fileOutputSettings);

            // The unique paths are materialized once unless they already form a list, so both
            // loops below walk the same evaluated set.
            IEnumerable<FileOutputPath> fileOutputPaths = uniqueOutputPaths as IList<FileOutputPath> ?? uniqueOutputPaths.ToList();

            // The Where predicate reads the captured result on every step, so after a condition
            // returns false the remaining paths are skipped. The method returns true only if every
            // folder passed both conditions. Example: with folders A, B and C and B failing the
            // existence check, C is never checked, the permission loop runs no iterations and the
            // method returns false.
            foreach (FileOutputPath outputPath in fileOutputPaths.Where(outputPath => result))
            {
                result = checkPathExistCondition.ShouldSkipProcessing(outputPath.OutputFolder);
            }

            foreach (FileOutputPath outputPath in fileOutputPaths.Where(outputPath => result))
            {
                // Permission checks run only when every existence check returned true, because the
                // same captured flag filters this loop.
                result = checkPathPermissionsCondition.ShouldSkipProcessing(outputPath.OutputFolder);
            }

            return result;
        }

        [LogTiming(
             "Complete processing checking in {methodName}() in {milliseconds}ms", Level = LogLevel.Debug, WithParameters = false, WithReturnValue = false,
             ExecutionTimeThresholdMs = LogTimingAttribute.DefaultExecutionTimeThresholdMs, Domain = "Domain")]
        [LogMessage(
             "Entering method \"{methodName}\" with params \"{parameters}\"",
             Level = LogLevel.Debug,
             WithParameters = true, WithReturnValue = false, Timing = LogTimingType.Disabled, Domain = "Domain")]
        public bool ResolveConflicts([NotNull, NotTested] IDescription description, [NotNull, NotTested] IEnumerable<IExportItem> exportItems, [NotNull, NotTested] IEnumerable<IFileOutputSettings> fileOutputSettings)
        {
            bool result = true;

            // Counters is built from all items and settings. It supplies AffectedCount and
            // FileToProcessCount to each resolver call and records every resolution other than No,
            // ResetJob and NewName.
            var counters = new Counters(exportItems, fileOutputSettings);

            var resolvers = new FileExistenceResolvers.FileExistenceResolvers(folderSystemManager, processingService, notificationService);

            bool allConknflictsSolved = false;

            // Check every file.
            while (!allConknflictsSolved)
            {
                // The flag is set at the start of each pass; only a NewName resolution clears it,
                // which forces another pass.
                allConknflictsSolved = true;

                // Paths are recomputed on every pass because renaming changes the items' output
                // settings, so the next pass sees the new file names.
                IEnumerable<FileOutputPath> uniqueOutputPaths = this.GetUniqueOutputPaths(exportItems, fileOutputSettings);

                foreach (FileOutputPath outputPath in uniqueOutputPaths)
                {
                    // Null folders become empty strings so Path.Combine does not throw; e.g.
                    // "D:\out" and "jpg" with "IMG_01.jpg" give "D:\out\jpg\IMG_01.jpg".
                    string folders = Path.Combine(
                        description.OutputFolder ?? string.Empty,
                        outputPath.OutputFolder ?? string.Empty);

                    string originalFileName = outputPath.OriginalFileName;

                    string outputFilePath = Path.Combine(folders, originalFileName);

                    // The resolver receives the export name, the folder, the file name and both
                    // counts, and returns how this conflict is handled.
                    OverwriteResult resolution = resolvers.TryToResolveFileConflicts(
                        description.Name,
                        folders,
                        originalFileName,
                        counters.AffectedCount,
                        counters.FileToProcessCount);
                    switch (resolution)
                    {
                        case OverwriteResult.No:
                        case OverwriteResult.ResetJob:
                            // A refusal or a job reset marks the whole check as failed. The break
                            // only leaves the switch, so the remaining paths in this pass are
                            // still resolved, and the result never goes back to true.
                            result = false;

                            break;

                        case OverwriteResult.NewName:
                            {
                                // EnsureFilenameIsUnique receives the full conflicting path, and
                                // its return value becomes the new name for every item whose input
                                // base name matches the original file.
                                string newFileName = this.folderSystemManager.File.EnsureFilenameIsUnique(outputFilePath);

                                this.ConfigureItemsWithNewFileName(
                                    outputPath,
                                    originalFileName,
                                    newFileName,
                                    exportItems);

                                // Clearing the flag makes the while loop run another full pass
                                // once this one ends, so the renamed paths are checked again.
                                allConknflictsSolved = false;
                                break;
                            }
                        default:
                            // Any other resolution is recorded in the counters together with the
                            // full output path.
                            counters.ProcessOverwriteResolution(resolution, outputFilePath);

                            break;
                    }
                }
            }

            return result;
        }

        #endregion IProcessingChecker Members

        #region Methods

        private void ConfigureItemsWithNewFileName(
            FileOutputPath outputPath,
            string originalFileName,
            string newFileName,
            IEnumerable<IExportItem> exportItems)
        {
            // Every export item is reconfigured below, not only the renamed ones. Each item
            // receives the full list of renamed pairs and a one-element list holding this path's
            // file output settings; a null pair list is replaced by an empty one.
            IEnumerable<Tuple<IExportItem, string>> newFileNames = this.GetNewFileNames(
                outputPath.OutputFolder,
                originalFileName,
                newFileName,
                exportItems);

            foreach (IExportItem exportItem in exportItems)
            {
                this.ConfigureItemOutputSettings(exportItem, newFileNames ?? new List<Tuple<IExportItem, string>>(), new List<IFileOutputSettings> { outputPath.FileOutputSettings });
            }
        }

        private IEnumerable<Tuple<IExportItem, string>> GetNewFileNames(
            string outputFolder,
            string originalFileName,
            string newFileName,
            IEnumerable<IExportItem> exportItems)
        {
            // Stays null when no new name was produced; otherwise every matching item is paired
            // with the same new name.
            IList<Tuple<IExportItem, string>> result = null;

            if (newFileName != null)
            {
                result = new List<Tuple<IExportItem, string>>();

                foreach (IExportItem exportItem in exportItems)
                {
                    // Both sides share the same folder parts, so the outcome depends on the base
                    // names alone, and == compares them case-sensitively. "IMG_01.NEF" matches the
                    // original "IMG_01.jpg", but "img_01.NEF" does not.
                    string outputFilePrefix = Path.Combine(
                        exportItem.Description.OutputFolder ?? string.Empty,
                        outputFolder ?? string.Empty,
                        Path.GetFileNameWithoutExtension(exportItem.InputName) ?? string.Empty);
                    // An item is renamed only when its input base name matches the base name of
                    // the original file.
                    if (outputFilePrefix == Path.Combine(
                        exportItem.Description.OutputFolder ?? string.Empty,
                        outputFolder ?? string.Empty,
                        Path.GetFileNameWithoutExtension(originalFileName) ?? string.Empty))
                    {
                        result.Add(new Tuple<IExportItem, string>(exportItem, newFileName));
                    }
                }
            }

            return result;
        }

        #endregion    

        #region Injection
        /// <summary>
        /// Set through the write-only SetFolderSystemManager property. ResolveConflicts
        /// dereferences it when a new name is chosen, so it has to be assigned before that.
        /// </summary>
        private IFolderSystemManager folderSystemManager;
        [Facade.Import]
        public IFolderSystemManager SetFolderSystemManager {set { folderSystemManager = value; }}
        #endregion
    }
}
