/*
 * Processing time statistics: UpdateLastDuration feeds in an item's measured duration, and the
 * three Compute methods return time estimates for one item, for a set of items, and for waiting
 * items.
 */
namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using System;
    using System.Collections.Generic;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Computes the statistics of the processing service.
    /// </summary>
    [ExportModuleType]
    public interface IProcessingServiceStatistics : ISharedModule
    {
        void UpdateLastDuration(IProcessingItem item);

        TimeSpan ComputeExpectedDuration(IProcessingItem item);

        TimeSpan ComputeProcessingItemsRemainingDuration(IEnumerable<IProcessingItem> items);

        TimeSpan ComputeWaitingRemainingDuration(IEnumerable<IProcessingItem> items);
    }
}
