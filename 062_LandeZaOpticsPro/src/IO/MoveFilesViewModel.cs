/*
 * View model for the move-files progress window. The base class calls OperationDoneHandler as each
 * operation group finishes, ProgressChangedHandler as the transfer advances and CompletedHandler
 * at the end. This class keeps its own success and failure counts across those calls. It turns
 * them, together with the current group's source and destination, into the localized progress
 * texts.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.Helper;
using LandeZa.OpticsPro.Properties;
using PelveNex.IO;
using PelveNex.Helpers;

namespace LandeZa.OpticsPro.IO
{
    public class MoveFilesViewModel : IOViewModelBase
    {
        /// <summary>
        /// Both counters change only for groups reported outside initialization.
        /// </summary>
        uint succeededOperationsCounter;
        uint failedOperationsCounter;

        public MoveFilesViewModel(FileSystemProcessorAsyncData asyncData)
            : base(asyncData, Resources.Editing_MoveFileProgressTitle)
        {
        }

        protected override void OperationDoneHandler(OperationGroupBase operationGroup, bool initialization)
        {
            base.OperationDoneHandler(operationGroup, initialization);

            // During initialization the counters are left alone, but the texts below are still
            // refreshed.
            if (!initialization)
            {
                // A summary appears only after some group has failed. It uses the singular
                // resource for exactly one failure and the plural one otherwise.
                if (operationGroup.Success)
                    ++succeededOperationsCounter;
                else
                    ++failedOperationsCounter;

                // update operation summary
                if (failedOperationsCounter > 0)
                    Summary = string.Format(failedOperationsCounter == 1 ? Resources.Editing_MoveFileFailureSummary1 : Resources.Editing_MoveFileFailureSummaryN, failedOperationsCounter);
            }
            // update current operation
            CurrentOperation = string.Format(Resources.Editing_MoveFileProgress, succeededOperationsCounter, AsyncData.TotalOperationsGroups);

            // Source and destination details are taken from the first operation in the group.
            var sourceFile = operationGroup.Operations.ElementAt(0).SourceFilepath;
            var destFile = operationGroup.Operations.ElementAt(0).DestinationFilepath;
            var sourceDirectory = Directory.GetParent(sourceFile).Name;
            var destDirectory = string.Empty;
            try
            {
                destDirectory = Directory.GetParent(destFile).Name;
            }
            catch (System.Exception) // GetParent may fail for \\server
            {
                // Fallback splits on both separator characters and takes the second-to-last
                // segment. For example, \\server\x.jpg splits into "", "", "server", "x.jpg" and
                // gives "server"; with one segment or fewer the name stays empty.
                var destSubPaths = destFile.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if (destSubPaths.Length > 1)
                    destDirectory = destSubPaths[destSubPaths.Length - 2];
            }


            // Paths are RTF-converted and cut to 32 characters before backslashes are doubled, so
            // the limit counts each backslash once.
            CurrentSourceDetails = string.Format(Resources.Editing_MoveFileSourceInfo, StringHelper.GetRtfString(sourceDirectory), TruncatePath(StringHelper.GetRtfString(sourceFile), 32).Replace("\\", "\\\\"));
            CurrentDestinationDetails = string.Format(Resources.Editing_MoveFileDestinationInfo, StringHelper.GetRtfString(destDirectory), TruncatePath(StringHelper.GetRtfString(destFile), 32).Replace("\\", "\\\\"));

        }

        protected override void ProgressChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // update progression percentage and details
            Progress = AsyncData.ProgressionPercent;
            // Sizes are divided by 1024 twice before formatting, e.g. 5,242,880 becomes 5.
            ProgressDetails = GetRemainingDurationDetails(AsyncData) +
                              string.Format(Resources.Editing_MoveFileProgressSize,
                                            AsyncData.TransferredOperationsSize / 1024 / 1024,
                                            AsyncData.TotalOperationsSize / 1024 / 1024);
        }

        protected override void CompletedHandler(object sender, PropertyChangedEventArgs e)
        {
            base.CompletedHandler(sender, e);
            // Replaces the last progress line with the final count of succeeded groups out of the
            // total.
            CurrentOperation = string.Format(Resources.Editing_MoveFileSuccessSummary, succeededOperationsCounter, AsyncData.TotalOperationsGroups);
        }

        /// <summary>
        /// Failed operations get the move-specific error view model.
        /// </summary>
        protected override IOErrorViewModelBase CreateIOErrorViewModel(Operation operation)
        {
            return new IOErrorMoveFileViewModel(operation);
        }
    }
}
