using LandeZa.OpticsPro.Interfaces.Processing;
using System;

namespace Solvanex.Processing.Statistics
{
    /// <summary>
    /// This class handles the remaining and elapsed duration of a processing item
    /// </summary>
    internal class ProcessingDuration : IProcessingDuration, IDisposable
    {
        #region Private vars

        //Processing service product processing result handler
        private readonly IProcessingItem processingItem;
        private readonly IProcessingServiceStatistics processingServiceStatistics;
        /// <summary>
        /// This keeps its default value until the item is signalled as Processing.
        /// </summary>
        private DateTime startDateTime;
        private TimeSpan expectedDuration;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="processingItem">the item</param>
        public ProcessingDuration(IProcessingItem processingItem, IProcessingServiceStatistics processingServiceStatistics)
        {
            this.processingItem = processingItem;
            this.processingServiceStatistics = processingServiceStatistics;
            // Subscribe before the first estimate so a later switch to Processing re-estimates and
            // starts the clock. Dispose is the only place this is undone.
            RegisterEvents();

            //Start / Update estimated duration
            this.expectedDuration = this.processingServiceStatistics.ComputeExpectedDuration(processingItem);
        }

        #endregion

        #region IProcessingDuration Implementation

        /// <summary>
        /// Get the elapsed duration of the item being processed
        /// </summary>
        public TimeSpan ElapsedDuration
        {
            // Elapsed time is zero while the item is waiting or completed. For other statuses it
            // counts from startDateTime, which is set only when Processing is signalled.
            get { return (processingItem.Status != ProcessingItemStatus.Processed && processingItem.Status != ProcessingItemStatus.Awaiting
                ? DateTime.UtcNow.Subtract(startDateTime)
                : TimeSpan.Zero); }
        }

        /// <summary>
        /// Get the remaining duration of the item being processed
        /// </summary>
        public TimeSpan RemainingDuration
        {
            get
            {
                //Update duration
                var remainingDuration = expectedDuration.Subtract(ElapsedDuration);
                // The value is clamped so an overrun reports no time left. For example, 20 s
                // expected and 25 s elapsed gives 0.
                return (remainingDuration > TimeSpan.Zero) ? remainingDuration : TimeSpan.Zero;
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Without this call the item's event keeps a reference to this instance.
        /// </summary>
        public void Dispose()
        {
            UnregisterEvents();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Register events
        /// </summary>
        private void RegisterEvents()
        {
            processingItem.ProcessingItemStatusChanged += OnProcessingItemStatusChanged;
        }

        /// <summary>
        /// Unregister events
        /// </summary>
        private void UnregisterEvents()
        {
            processingItem.ProcessingItemStatusChanged -= OnProcessingItemStatusChanged;
        }

        /// <summary>
        /// Event triggered when the processing item changes
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="status">Processing placeholder new status</param>
        private void OnProcessingItemStatusChanged(IProcessingItem sender, ProcessingItemStatus status)
        {
            //Starts processing
            if (status == ProcessingItemStatus.InProcess)
            {
                // The estimate is recomputed because history may have grown since construction,
                // and the clock restarts on every Processing signal.
                StartProcessing();
            }
        }

        /// <summary>
        /// Starts processing
        /// </summary>
        private void StartProcessing()
        {
            //Update duration
            expectedDuration = processingServiceStatistics.ComputeExpectedDuration(processingItem);
            //Start monitoring time
            startDateTime = DateTime.UtcNow;
        }

        #endregion
    }
}
