/*
 * Builds a ProcessingDuration for an item; that object subscribes to the item's status changes and
 * asks the statistics service for an expected duration at once, then again when the item enters
 * InProcess.
 */
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex;

namespace Solvanex.Processing.Statistics
{
    public class ProcessingDurationFactory : SingletonProviderBase<ProcessingDurationFactory>, IProcessingDurationFactory
    {
        /// <summary>
        /// Create a processing duration
        /// </summary>
        /// <param name="processingItem">Processing item</param>
        /// <param name="processingServiceStatistics">Processing statistics</param>
        /// <returns>IProcessingDuration</returns>
        public IProcessingDuration Create(IProcessingItem processingItem, IProcessingServiceStatistics processingServiceStatistics)
        {
            // Each call builds a new instance, which stays subscribed to the item's status event
            // until Dispose is called.
            return new ProcessingDuration(processingItem, processingServiceStatistics);
        }
    }
}
