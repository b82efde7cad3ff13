/*
 * Drives the progress view for a batch of file deletions. Each finished operation group is counted
 * as a success or a failure, and a failure summary is set once any group has failed. The progress
 * line shows successes out of the total, and completion replaces it with a success summary. The
 * base constructor calls OperationDoneHandler once with initialization true, before any group has
 * run, so the first line reads 0 of the total.
 */
using System;
using System.ComponentModel;

using PelveNex.IO;

namespace LandeZa.OpticsPro.IO
{
    public class DeleteFilesViewModel : IOViewModelBase
    {
        public DeleteFilesViewModel(FileSystemProcessorAsyncData asyncData)
            : base(asyncData, Properties.Resources.Editing_DeleteFileProgressTitle)
        {
        }

        /// <summary>
        /// These count only groups reported after construction; the initialization call never
        /// changes them.
        /// </summary>
        private uint succeededOperationsCounter;
        private uint failedOperationsCounter;

        protected override void OperationDoneHandler(OperationGroupBase operationGroup, bool initialization)
        {
            base.OperationDoneHandler(operationGroup, initialization);

            if (initialization == false)
            {
                if (operationGroup.Success == true)
                {
                    succeededOperationsCounter++;
                }
                else
                {
                    failedOperationsCounter++;
                }

                if (failedOperationsCounter > 0)
                {
                    // The singular resource is used for exactly one failure and the plural one
                    // otherwise. For example, 2 successes and 1 failure select the singular text,
                    // filled with 1.
                    Summary = string.Format(
                        (failedOperationsCounter == 1) ? Properties.Resources.Editing_DeleteFileFailureSummary1 : Properties.Resources.Editing_DeleteFileFailureSummaryN,
                        failedOperationsCounter);
                }
            }

            CurrentOperation = string.Format(Properties.Resources.Editing_DeleteFileProgress, succeededOperationsCounter, AsyncData.TotalOperationsGroups);
            CurrentSourceDetails = null;
        }
        protected override void ProgressChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            Progress = AsyncData.ProgressionPercent;
            // Both sizes are divided by 1024 twice, so 5,242,880 becomes 5.
            ProgressDetails = GetRemainingDurationDetails(AsyncData) + string.Format(Properties.Resources.Editing_DeleteFileProgressSize, AsyncData.TransferredOperationsSize / 1024 / 1024, AsyncData.TotalOperationsSize / 1024 / 1024);
        }

        protected override void CompletedHandler(object sender, PropertyChangedEventArgs e)
        {
            base.CompletedHandler(sender, e);

            // This runs after the base has raised OperationCompleted, so those listeners still see
            // the previous progress text.
            CurrentOperation = string.Format(Properties.Resources.Editing_DeleteFileSuccessSummary, succeededOperationsCounter, AsyncData.TotalOperationsGroups);
        }

        protected override IOErrorViewModelBase CreateIOErrorViewModel(Operation operation)
        {
            return new IOErrorDeleteFileViewModel(operation);
        }
    }
}
