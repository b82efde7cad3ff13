using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.Processing
{
    /// <summary>
    /// Represents a view model on <see cref="IProcessingServiceStatistics"/>
    /// </summary>
    public class ProcessingServiceStatisticsViewModel : ViewModelBase, IProcessingServiceStatistics
    {
        private readonly IProcessingServiceStatistics statistics;

        /// <summary>
        /// Initialize a new instance of the <see cref="ProcessingServiceStatisticsViewModel"/>.
        /// </summary>
        /// <param name="statistics">The processing service statisticts.</param>        
        public ProcessingServiceStatisticsViewModel(IProcessingServiceStatistics statistics)
        {
            // A null statistics object is rejected before the change handler is attached.
            if (statistics == null) throw new NullReferenceException("statistics");
            this.statistics = statistics;
            // Forwards every change under the same property name; this relies on the wrapper's
            // members having the same names as those of the wrapped statistics.
            this.statistics.PropertyChanged += (sender, e) => RaisePropertyChanged(e.PropertyName); 
        }

        /// <summary>
        /// Gets the statistics.
        /// </summary>
        public IProcessingServiceStatistics Statistics { get { return statistics; } }

        /// <summary>
        /// Gets the number of images to process
        /// </summary>
        public uint ItemsToProcessCount { get { return statistics.ItemsToProcessCount; } }

        /// <summary>        /// Gets the number of images processed.
        /// </summary>
        public uint ItemsProcessedCount { get{return statistics.ItemsProcessedCount;} }

        /// <summary>
        /// Gets the number of images processed with errors.
        /// </summary>
        public uint ItemsProcessedWithErrorCount { get { return statistics.ItemsProcessedWithErrorCount; } }

        /// <summary>
        /// Gets the number of images.
        /// </summary>
        /// <remarks>Excludes those that are not supported</remarks>
        public uint ItemsCount { get { return statistics.ItemsCount; } }

        /// <summary>
        /// Gets the elapsed duration.
        /// </summary>
        public TimeSpan ElapsedDuration { get { return statistics.ElapsedDuration; } }

        /// <summary>
        /// Gets the remaining estimated duration.
        /// </summary>
        public TimeSpan RemainingDuration { get { return statistics.RemainingDuration; } }

        /// <summary>
        /// Gets the progression.
        /// </summary>
        public int GlobalProgression { get { return statistics.GlobalProgression; } }

        /// <summary>
        /// Computes an estimated duration for given item.
        /// </summary>
        /// <param name="item">Item to compute.</param>
        /// <returns>Estimated duration.</returns>
        public TimeSpan ComputeExpectedDuration(IProcessingItem item)
        {
            // Both this method and RemoveProcessedItem pass calls straight to the wrapped
            // statistics, which does the actual work.
            return Statistics.ComputeExpectedDuration(item);
        }

        /// <summary>
        /// Removes a processed item from processing service statistics. It means we won't 
        /// take it into account in <see cref="GlobalProgression"/> calculation.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public void RemoveProcessedItem(IProcessingItem item)
        {
            statistics.RemoveProcessedItem(item);
        }

        public void UpdateLastDuration(IProcessingItem item)
        {
            statistics.UpdateLastDuration(item);
        }

        public TimeSpan ComputeProcessingItemsRemainingDuration(IEnumerable<IProcessingItem> items)
        {
            return statistics.ComputeProcessingItemsRemainingDuration(items);
        }

        public TimeSpan ComputeWaitingRemainingDuration(IEnumerable<IProcessingItem> items)
        {
            return statistics.ComputeWaitingRemainingDuration(items);
        }
    }
}
