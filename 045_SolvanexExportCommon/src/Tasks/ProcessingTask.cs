/*
 * Runs one export item through the shared processing service's queue. The constructor turns the
 * item into a processing item for the given output settings and subscribes to its progress and
 * status events. Execute only queues it, and those events then drive the progression and end the
 * task through FinishTask. Cancel ends the task at once and asks the service to drop the item.
 * Every path through FinishTask sets the manual-reset event, so WaitForCompletion returns once the
 * task ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Common.Interfaces;
using Solvanex.Export.Common.Log;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Tasks;

namespace Solvanex.Export.Common.Tasks
{
    public class ProcessingTask : IProcessingTask
    {
        private readonly IExportItem exportItem;
        private readonly IProcessingService processingService;
        private readonly LandeZa.OpticsPro.DopCommon.Progression.Progression progression;
        private readonly ManualResetEvent waitForCompletion;

        private readonly INotifiableProcessingItem processingItem;

        public ProcessingTask(
            IExportItem exportItem,
            IFileOutputSettings outputSettings,
            IProcessingService processingService,
            INoiseCorrectionHelper noiseCorrectionHelper)

            : this(exportItem, new[] { outputSettings }, processingService, noiseCorrectionHelper)
        {
        }

        public ProcessingTask(
            IExportItem exportItem,
            IEnumerable<IFileOutputSettings> outputSettings,
            IProcessingService processingService,
            INoiseCorrectionHelper noiseCorrectionHelper)
        {
            if (exportItem == null)
            {
                throw new ArgumentNullException("exportItem");
            }

            if (processingService == null)
            {
                throw new ArgumentNullException("processingService");
            }

            if (noiseCorrectionHelper == null)
            {
                throw new ArgumentNullException("noiseCorrectionHelper");
            }

            if (outputSettings == null)
            {
                throw new ArgumentNullException("outputSettings");
            }

            // The list must be non-empty and free of nulls; the single-settings constructor wraps
            // its argument in an array, so a null setting there fails here with ArgumentException
            // rather than ArgumentNullException.
            if (!outputSettings.Any() ||
                outputSettings.Any(x => x == null))
            {
                throw new ArgumentException("outputSettings");
            }

            this.exportItem = exportItem;
            this.processingService = processingService;
            // The cast throws InvalidCastException unless the export item implements
            // IProcessableExportItem.
            this.processingItem = ((IProcessableExportItem)this.exportItem).CreateProcessingItem(outputSettings);

            this.RegisterEvents();

            // Features are set only for a raw format with prime noise correction enabled:
            // multi-frame raw gives SuperRaw, single-frame gives IsoUltra; otherwise Features
            // keeps the enum's default value.
            if (this.processingItem.ImageFormat.IsRaw &&
                noiseCorrectionHelper.IsPrimeEnabled(this.processingItem.CorrectionSettings))
            {
                if ((this.processingItem.ImageFormat.IsMultiFrame))
                {
                    this.Features |= ExportFeature.SuperRaw;
                }
                else
                {
                    this.Features |= ExportFeature.IsoUltra;
                }
            }

            this.progression = new LandeZa.OpticsPro.DopCommon.Progression.Progression(0, 100, false) { Status = ProgressionStatus.Waiting };
            this.waitForCompletion = new ManualResetEvent(false);
        }

        public IProgression Progression { get { return this.progression; } }

        public ExportFeature Features { get; private set; }

        public IExportItem ExportItem { get { return this.exportItem; } }

        /// <summary>
        /// Null until FinishTask copies the processing item's saved images, keyed by output
        /// settings.
        /// </summary>
        public IDictionary<IFileOutputSettings, string> SavedImages { get; private set; }

        public void Execute()
        {
            if (this.progression.Status == ProgressionStatus.Cancelled ||
                this.progression.Status == ProgressionStatus.Cancelling)
            {
                return;
            }

            // Returns as soon as the item is queued at below-normal priority; completion comes
            // later through OnProcessingStatusChanged.
            this.processingService.AddItemToQueue(this.processingItem, ProcessingServicePriority.BelowNormal);
        }

        public bool WaitForCompletion(int millisecondsTimeout = -1)
        {
            return this.waitForCompletion.WaitOne(millisecondsTimeout);
        }

        public void Cancel()
        {
            // Finishing first unregisters the event handlers and releases waiters, so a Cancelled
            // status later raised for the removed item no longer reaches this task.
            this.FinishTask(ProgressionStatus.Cancelled);
            this.processingService.RemoveItemFromQueueAsync(this.processingItem);
        }

        private void FinishTask(ProgressionStatus status)
        {
            try
            {
                // Unregistering first keeps further status events from calling FinishTask a second
                // time.
                this.UnregisterEvents();

                this.SavedImages = this.processingItem.SavedImages;

                this.progression.Status = status;
                this.progression.Current = this.progression.Maximum;
            }
            catch (System.Exception error)
            {
                PelveNex.Logger.Extension.Log.Helper.Export().Error(error, "Error while finishing task. Status: {0}", status);
            }
            finally
            {
                // Set runs in finally so waiters are released even when finishing fails and only a
                // log entry is written.
                this.waitForCompletion.Set();
            }
        }

        private void RegisterEvents()
        {
            this.processingItem.ProcessingItemProgressionChanged += this.OnProgressionChanged;
            this.processingItem.ProcessingItemStatusChanged += this.OnProcessingStatusChanged;
        }

        private void UnregisterEvents()
        {
            if (this.processingItem != null)
            {
                this.processingItem.ProcessingItemProgressionChanged -= this.OnProgressionChanged;
                this.processingItem.ProcessingItemStatusChanged -= this.OnProcessingStatusChanged;
            }
        }

        private void OnProgressionChanged(IProcessingItem sender)
        {
            // Reads the item's own Progression value rather than the sender, copying it straight
            // into Current.
            this.progression.Current = this.processingItem.Progression;
        }

        private void OnProcessingStatusChanged(IProcessingItem sender, ProcessingItemStatus status)
        {
            switch (status)
            {
                case ProcessingItemStatus.InProcess:
                    this.progression.Status = ProgressionStatus.Running;
                    break;

                case ProcessingItemStatus.Processed:
                    this.FinishTask(ProgressionStatus.Finished);
                    break;

                case ProcessingItemStatus.Error:
                    // When the item reports no errors the status still becomes Error but no
                    // exception is attached; otherwise only the first error is wrapped with the
                    // item's name and source path.
                    if (sender.Errors.Any())
                    {
                        this.progression.Error = new ProcessingException(sender.Errors.First(), this.exportItem.Name, this.exportItem.SourcePath);
                    }

                    this.FinishTask(ProgressionStatus.Error);
                    break;

                case ProcessingItemStatus.Cancelled:
                    this.FinishTask(ProgressionStatus.Cancelled);
                    break;
            }
        }
    }
}
