/*
 * Module reporting counts and durations for the processing queue; StatisticsChanged signals that
 * the values should be read again.
 */
namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using System;

    using PelveNex.Extensibility;

    public interface IProcessingQueueStatistics:IModule
    {
        event Action StatisticsChanged;

        uint ItemsToProcessCount { get; }

        uint ItemsProcessedCount { get; }

        uint ItemsProcessedWithErrorCount { get; }

        uint ItemsCount { get; }

        TimeSpan ElapsedDuration { get; }

        TimeSpan RemainingDuration { get; }

        /// <summary>
        /// Signed, unlike the uint counters.
        /// </summary>
        int GlobalProgression { get; }
    }
}
