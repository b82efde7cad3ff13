/*
 * Turns progress data from an asynchronous file-copy run into display text for a progress view.
 * The base class calls OperationDoneHandler for each finished operation group,
 * ProgressChangedHandler as progress moves and CompletedHandler at the end. The two counters tally
 * successes and failures across those calls and feed both the running "done of total" text and the
 * final summary.
 */
using System.ComponentModel;
using System.Linq;
using PelveNex.Helpers;
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO
{
    public class CopyFilesViewModel : IOViewModelBase
    {
        private uint succeededOperationsCounter;
        private uint failedOperationsCounter;


        public CopyFilesViewModel(FileSystemProcessorAsyncData asyncData)
            : base(asyncData, Properties.Resources.Editing_CopyFileProgressTitle)
        {
        }

        protected override void OperationDoneHandler(OperationGroupBase operationGroup, bool initialization)
        {
            base.OperationDoneHandler(operationGroup, initialization);

            // Initialization calls still refresh the displayed text but leave both counters
            // unchanged.
            if (!initialization)
            {
                if (operationGroup.Success)
                {
                    succeededOperationsCounter++;
                }
                else
                {
                    failedOperationsCounter++;
                }

                // Summary is written only once something has failed. It uses the singular resource
                // for exactly one failure and the plural one for any higher count.
                if (failedOperationsCounter > 0)
                {
                    Summary = string.Format(failedOperationsCounter == 1 ? Properties.Resources.Editing_CopyFileFailureSummary1 : Properties.Resources.Editing_CopyFileFailureSummaryN, failedOperationsCounter);
                }
            }

            CurrentOperation = string.Format(Properties.Resources.Editing_CopyFileProgress, succeededOperationsCounter, AsyncData.TotalOperationsGroups);

            // Only the group's first operation supplies the displayed paths, and ElementAt throws
            // if the group has no operations.
            var sourceFilepath = operationGroup.Operations.ElementAt(0).SourceFilepath;
            var destinationFilepath = operationGroup.Operations.ElementAt(0).DestinationFilepath;

            var sourceDirectoryName = System.IO.Directory.GetParent(sourceFilepath).Name;
            string destinationDirectoryName = string.Empty;
            try
            {
                destinationDirectoryName = System.IO.Directory.GetParent(destinationFilepath).Name;
            }
            catch (System.Exception)
            {
                // This runs when GetParent throws: the path is split on both separator characters
                // and the second-to-last segment is taken. For example, "D:\out\img.jpg" gives
                // ["D:", "out", "img.jpg"] and so "out". A path with no separator leaves the name
                // empty.
                string[] paths = destinationFilepath.Split(new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar });
                if (paths.Length > 1)
                {
                    destinationDirectoryName = paths[paths.Length - 2];
                }
            }

            // The 32-character truncation applies to the RTF-converted path before backslashes are
            // doubled, so the final text can be longer than 32 characters.
            CurrentSourceDetails = string.Format(Properties.Resources.Editing_CopyFileSourceInfo, StringHelper.GetRtfString(sourceDirectoryName), TruncatePath(StringHelper.GetRtfString(sourceFilepath), 32).Replace(@"\", @"\\"));
            CurrentDestinationDetails = string.Format(Properties.Resources.Editing_CopyFileDestinationInfo, StringHelper.GetRtfString(destinationDirectoryName), TruncatePath(StringHelper.GetRtfString(destinationFilepath), 32).Replace(@"\", @"\\"));
        }

        protected override void ProgressChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            Progress = AsyncData.ProgressionPercent;
            // Sizes are divided by 1024 twice using integer division. So 5,767,168 shows as 5, and
            // any value under 1,048,576 shows as 0.
            ProgressDetails = this.GetRemainingDurationDetails(AsyncData) + string.Format(Properties.Resources.Editing_CopyFileProgressSize, AsyncData.TransferredOperationsSize / 1024 / 1024, AsyncData.TotalOperationsSize / 1024 / 1024);
        }

        protected override void CompletedHandler(object sender, PropertyChangedEventArgs e)
        {
            base.CompletedHandler(sender, e);
            CurrentOperation = string.Format(Properties.Resources.Editing_CopyFileSuccessSummary, succeededOperationsCounter, AsyncData.TotalOperationsGroups);
        }

        protected override IOErrorViewModelBase CreateIOErrorViewModel(Operation operation)
        {
            return new IOErrorCopyFileViewModel(operation);
        }
    }
}
