/*
 * Checks file output settings before an export starts and decides how existing output files are
 * handled. ValidateOutputPath runs two checks in order. First it rejects rooted destination
 * folders whose drive root does not exist. Then it asks the user whether to continue when several
 * items would write the same output file. ResolveConflicts builds one output per item and
 * applicable setting through ConfigureItemOutputSettings, then asks the user about each existing
 * target file until an "all" answer is given.
 */
namespace Solvanex.Export.Common.ProcessingChecker
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using Solvanex.Export.Interfaces;
    using Solvanex.Export.Interfaces.ExportItem;
    using Solvanex.Export.Interfaces.ProcessingChecker;
    using Solvanex.Mvvm.DialogBox;
    using PelveNex.UI;
    using Solvanex.Export.Common.Properties;
    using PelveNex.Extensibility;
    using PelveNex.Extensions;
    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// Shared creation policy makes the container hand out a single instance, so the class keeps no
    /// per-export state in fields.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ProcessingChecker : IProcessingChecker, ISharedModule
    {
        private readonly IProcessingNotificationService notificationService;

        private readonly IProcessingService processingService;

        private readonly IMainWindowService mainWindowService;

        [ImportingConstructor]
        public ProcessingChecker([NotNull] IProcessingNotificationService notificationService, [NotNull] IProcessingService processingService, [NotNull] IMainWindowService mainWindowService)
        {
            this.notificationService = notificationService;
            this.processingService = processingService;
            this.mainWindowService = mainWindowService;
        }

        public bool ValidateOutputPath([NotNull] IEnumerable<IFileOutputSettings> settings, [NotNull] IEnumerable<IExportItem> exportItems)
        {
            // The && short-circuits: when a drive is missing, only the error dialog appears and
            // the duplicate-name question is never asked.
            return this.VerifyDriveExists(settings) && this.VerifyOutputFilesConflicts(settings, exportItems);
        }

        public IEnumerable<IProcessingCheckerOutput> ResolveConflicts([NotNull] IDescription exportPluginDescription, [NotNull] IEnumerable<IExportItem> allItems, [NotNull] IEnumerable<IFileOutputSettings> settings)
        {
            var settingsArray = settings;

            // Pairs each item with its source path; these tuples feed the name-collision test and
            // the output-equals-input test for every item.
            var itemTuples = allItems.Select(x => new Tuple<IExportItem, string>(x, x.SourcePath)).ToArray();
            // Yields one output per item per setting that passes IsSettingValidForItem. For
            // example, with 3 items (1 raw) and 2 settings (1 DNG), the raw item gets 2 outputs
            // and the others 1 each, for 4 in total.
            var outputSettings = allItems.SelectMany(x => this.ConfigureItemOutputSettings(x, itemTuples, settingsArray)).ToArray();

            // The answer carries across loop iterations: once UniqueNameAll or OverwriteAll is
            // chosen, no further dialog is shown and that answer is applied to every remaining
            // conflict.
            var result = OverwriteResult.Undefined;
            var outputs = outputSettings.Where(x => x.HasConflict).ToArray();
            int numberOfConflics = outputs.Count();
            foreach (var output in outputs)
            {
                if (result != OverwriteResult.UniqueNameAll && 
                    result != OverwriteResult.OverwriteAll)
                {
                    var fileName = Path.GetFileName(output.OutputSettings.FullOutputPath);
                    // The pre-decrement passes how many conflicts remain after this one; with 3
                    // conflicts the dialogs receive 2, 1, then 0.
                    result = this.notificationService.ShowConflictMessage(exportPluginDescription.Name, fileName, Resources.TheOutputFileAlreadyExists, --numberOfConflics);
                    if (result == OverwriteResult.Cancel)
                    {
                        // Cancel returns null rather than an empty sequence, so callers must test
                        // for null. Outputs handled before the cancel keep the flags already set
                        // on them.
                        return null;
                    }

                    if (result == OverwriteResult.Undefined)
                    {
                        throw new InvalidOperationException("Undefined conflict resolution is not allowed.");
                    }
                }

                // it depends on the choice in the dialog whether to set the first or second property
                output.OutputSettings.OverwriteOutputFile = result == OverwriteResult.OverwriteAll || result == OverwriteResult.Overwrite;
                // Both flags are written for each conflicting output, so any answer other than the
                // four named ones leaves both false.
                output.OutputSettings.UseUniqueNaming = result == OverwriteResult.UniqueName || result == OverwriteResult.UniqueNameAll;
            }

            // Outputs without conflicts are kept unchanged. Outputs flagged as having the same
            // name as an input are dropped unless unique naming was chosen for them.
            return outputSettings.Where(x => !x.HasSameNameAsInput || x.OutputSettings.UseUniqueNaming).ToArray();
        }

        internal IEnumerable<IProcessingCheckerOutput> ConfigureItemOutputSettings(IExportItem item, IEnumerable<Tuple<IExportItem, string>> itemAndFullPathTupples, IEnumerable<IFileOutputSettings> settings)
        {
            var itemSourcePath = item.SourcePath;
            // True when another item has a different source path but the same name without
            // extension, compared case-insensitively. For example, "a.cr2" and "a.jpg" both give
            // "a". The item never matches itself because its own source path is equal.
            bool isVirtualCopy = (itemAndFullPathTupples.Count(x => !x.Item2.Equals(itemSourcePath, StringComparison.InvariantCultureIgnoreCase) && x.Item1.NameWithoutExtension.Equals(item.NameWithoutExtension, StringComparison.InvariantCultureIgnoreCase)) > 0);

            IList<IProcessingCheckerOutput> outputList = new List<IProcessingCheckerOutput>();
            // Each applicable setting is cloned before the suffix flags and path are written to
            // it, and those writes go to the clone.
            foreach (var setting in settings.Where(x => this.IsSettingValidForItem(item, x)).Select(x => (IFileOutputSettings)x.Clone()))
            {
                setting.UseRawOrRgbSuffix = isVirtualCopy;
                setting.UseVirtualCopySuffix = item.IsVirtualCopy;
                setting.SuffixForSnaphot = item.IsVirtualCopy ? item.VirtualCopyIndex.ToString() : string.Empty;
                // The path is computed after the three suffix fields are set, so moving this call
                // above them would ignore the suffixes.
                string filePath = PelveNex.DopCor.OutputSettings.ImageSaver.GetOutputFilePath(itemSourcePath, setting);
                bool outputIsAlsoInput = this.IsOutputAlsoInput(filePath, itemAndFullPathTupples);
                setting.FullOutputPath = filePath;
                // The existence check happens now, so a file created after this point is not seen
                // as a conflict.
                outputList.Add(new ProcessingCheckerOutput(item, setting, outputIsAlsoInput, File.Exists(filePath)));
            }

            return outputList;
        }

        /// <summary>
        /// Builds a comparison key, not a usable path: directory, suffix and format name joined and
        /// lowercased so grouping ignores case. For example, folder "D:\Out", suffix "_s" and
        /// format Jpeg give "d:\out_sjpeg".
        /// </summary>
        private string GetOutputImagePathPattern(IFileOutputSettings settings, IExportItem exportItem)
        {
            var pathPattern = new System.Text.StringBuilder();
            pathPattern.Append(settings.DestinationIsOriginalFolder ? Path.GetDirectoryName(Path.GetFullPath(exportItem.SourcePath)) : settings.DestinationFolder);
            pathPattern.Append(settings.Suffix);
            pathPattern.Append(settings.FormatType);
            return pathPattern.ToString().ToLowerInvariant();
        }

        private bool IsOutputAlsoInput(string outputPath, IEnumerable<Tuple<IExportItem, string>> itemAndFullPathTupples)
        {
            // Matches the file name and the full output path against queued export items in
            // Awaiting status, and against the items passed in.
            var outputFileName = Path.GetFileName(outputPath);

            // First, find in export queue
            var inQueue = this.processingService.GetItems<IExportProcessingItem>()
                .Where(i => i.Status == ProcessingItemStatus.Awaiting || i.Status == ProcessingItemStatus.Awaiting)
                .ToArray()
                .Where(i => IsSameSource(i.ProcessingSource.Name, i.ProcessingSource.FullPath, outputFileName, outputPath))
                .Any();

            // Second, find in the items given as an argument through tuples
            var waiting = itemAndFullPathTupples
                .Where(i => IsSameSource(i.Item1.Name, i.Item2, outputFileName, outputPath))
                .Any();

            return inQueue || waiting;
        }

        private bool IsSameSource(string name1, string outputPath1, string name2, string outputPath2)
        {
            // Returns false when the first name or path is null. Both comparisons ignore case.
            return name1 != null && outputPath1 != null && name1.Equals(name2, StringComparison.InvariantCultureIgnoreCase) && outputPath1.Equals(outputPath2, StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsSettingValidForItem(IExportItem item, IFileOutputSettings setting)
        {
            var formatTypeRaw = setting.FormatType == OutputFormatType.Dng;
            // DNG output is allowed only for raw items; every other format is allowed for any
            // item.
            return item.IsRaw || !formatTypeRaw;
        }

        private bool VerifyOutputFilesConflicts(IEnumerable<IFileOutputSettings> settings, IEnumerable<IExportItem> exportItems)
        {
            // For each setting, groups the items by output key and sums the sizes of groups larger
            // than one. Two items that collide under two settings give 2 + 2 = 4. This counts
            // every colliding item, not just the extra ones.
            var multipleSameItems = (from file in settings
                    let combination = exportItems.Select(x => new OutputFilePathParts(this.GetOutputImagePathPattern(file, x), x.NameWithoutExtension, x.IsRaw, x.VirtualCopyIndex))
                    from g in combination.GroupBy(x => x)
                    let count = g.Count()
                    select count).Where(x => x > 1).Sum();

            // With no collisions, no dialog is shown.
            if (multipleSameItems == 0)
            {
                return true;
            }

            bool continueProcessing = false;

            var questionMessage = string.Format(Resources.CheckWarningSameOutputFileNames + " " + Resources.Only1OutputCreated + " " + Resources.WouldYouLikeToContinue, multipleSameItems);
            // The count is passed as the format argument, and the dialog defaults to No.
            LandeZaMessageBoxResult result = this.notificationService.ShowMessage(questionMessage, Resources.Warning + " " + this.mainWindowService.Title, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.No);

            // Only an explicit Yes continues; any other result returns false.
            if (result == LandeZaMessageBoxResult.Yes)
            {
                continueProcessing = true;
            }

            return continueProcessing;
        }

        private bool VerifyDriveExists(IEnumerable<IFileOutputSettings> settings)
        {
            // Only rooted destination folders are checked, and only for settings that do not write
            // to the original folder. Relative folders are skipped. Directory.Exists is tested on
            // the root, such as "X:\", and one message is built per failing setting.
            var invalidDrives = settings.Where(x => !x.DestinationIsOriginalFolder && Path.IsPathRooted(x.DestinationFolder)).Select(x => new Tuple<string, string>(x.OutputName, Path.GetPathRoot(x.DestinationFolder))).Where(x => !Directory.Exists(x.Item2)).Select(x => string.Format(Resources.ProcessingDriveNotFound, x.Item2, x.Item1)).ToArray();

            if (invalidDrives.Any())
            {
                var messageBuilder = new System.Text.StringBuilder();

                invalidDrives.ForEach(x => messageBuilder.AppendLine(x));
                // Strips the newline that the last AppendLine added. The builder cannot be empty
                // here because Any was true.
                messageBuilder.Remove(messageBuilder.Length - Environment.NewLine.Length, Environment.NewLine.Length);

                this.notificationService.ShowMessage(messageBuilder.ToString(), Resources.Error + " " + this.mainWindowService.Title, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error, LandeZaMessageBoxResult.Ok);

                // The error dialog offers no choice; a missing drive always stops validation.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Value key used by GroupBy in VerifyOutputFilesConflicts, so equality and hashing must
        /// cover the same fields.
        /// </summary>
        private class OutputFilePathParts
        {
            public OutputFilePathParts(string pathPattern, string nameWithoutExtension, bool isRaw, int virtualCopyIndex)
            {
                this.PathPattern = pathPattern;
                this.NameWithoutExtension = nameWithoutExtension;
                this.IsRaw = isRaw;
                this.VirtualCopyIndex = virtualCopyIndex;
            }

            public string PathPattern { get; }

            public string NameWithoutExtension { get; }

            public bool IsRaw { get; }

            public int VirtualCopyIndex { get; }

            public override bool Equals(object obj)
            {
                if (!(obj is OutputFilePathParts part))
                {
                    return false;
                }

                // String comparisons are ordinal and case-sensitive. Path patterns are already
                // lowercased, but names that differ only in case count as different.
                return this.PathPattern == part.PathPattern && this.NameWithoutExtension == part.NameWithoutExtension && this.IsRaw == part.IsRaw && this.VirtualCopyIndex == part.VirtualCopyIndex;
            }

            public override int GetHashCode()
            {
                // The anonymous type hash combines the same four fields as Equals, so equal keys
                // land in the same group.
                return new { this.PathPattern, this.NameWithoutExtension, this.IsRaw, this.VirtualCopyIndex }.GetHashCode();
            }
        }
    }
}
