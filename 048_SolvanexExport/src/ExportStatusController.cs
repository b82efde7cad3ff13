namespace Solvanex.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using LandeZa.OpticsPro.Interfaces.Progression;

    using Solvanex.Export.Interfaces.ExportStatus;

    /// <summary>
    /// Follows the progressions of one item's exports: InProgress while one of them runs, Waiting
    /// while they wait in the queue, Done once all have ended (finished, cancelled or failed).
    /// </summary>
    internal class ExportStatusController : IExportStatusController
    {
        private readonly object syncLock = new object();
        private readonly List<IProgression> progressions = new List<IProgression>();
        private ExportStatus exportStatus;

        public ExportStatus ExportStatus
        {
            get { return this.exportStatus; }
        }

        public event ExportStatusChangedHandler ExportStatusChanged;

        public void RegisterExportProgression(IProgression progression)
        {
            if (progression == null)
            {
                throw new ArgumentNullException("progression");
            }

            lock (this.syncLock)
            {
                // One progression may serve several items (one application launch for all), but is
                // followed once per item.
                if (this.progressions.Contains(progression))
                {
                    return;
                }

                this.progressions.Add(progression);
                progression.ProgressionStatusChanged += this.OnProgressionStatusChanged;
            }

            this.UpdateStatus();
        }

        private void OnProgressionStatusChanged(IProgression sender, ProgressionStatus status)
        {
            this.UpdateStatus();
        }

        /// <summary>
        /// Ended progressions are dropped, so a later export of the item is followed from its own
        /// progressions only. The event is raised only when the status really changes.
        /// </summary>
        private void UpdateStatus()
        {
            ExportStatus newStatus;
            lock (this.syncLock)
            {
                foreach (IProgression ended in this.progressions.Where(IsEnded).ToArray())
                {
                    ended.ProgressionStatusChanged -= this.OnProgressionStatusChanged;
                    this.progressions.Remove(ended);
                }

                if (this.progressions.Any(IsRunning))
                {
                    newStatus = ExportStatus.InProgress;
                }
                else if (this.progressions.Any())
                {
                    newStatus = ExportStatus.Waiting;
                }
                else
                {
                    newStatus = ExportStatus.Done;
                }

                if (newStatus == this.exportStatus)
                {
                    return;
                }

                this.exportStatus = newStatus;
            }

            var handler = this.ExportStatusChanged;
            if (handler != null)
            {
                handler(this, newStatus);
            }
        }

        private static bool IsEnded(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Finished ||
                   progression.Status == ProgressionStatus.Cancelled ||
                   progression.Status == ProgressionStatus.Error;
        }

        private static bool IsRunning(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Running ||
                   progression.Status == ProgressionStatus.Cancelling;
        }
    }
}
