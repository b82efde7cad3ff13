using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Processing.Statistics
{
    /// <summary>
    /// This class wraps the functions to retrieve the number of items by key in a queue
    /// </summary>
    [ExportModuleType("IProcessingQueueStatistics", typeof(IProcessingQueueStatistics))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProcessingItemQueueStatistics : ProcessingQueueStatistics<IProcessingItem>
    {
        /// <summary>
        /// Creates a queue statistics instance
        /// </summary>
        /// <param name="processingService"></param>
		[ImportingConstructorAttribute]
        public ProcessingItemQueueStatistics(IProcessingService processingService, IProcessingServiceStatistics processingStatistics)
            : base(processingService, processingStatistics)
        {
        }
    }
}
