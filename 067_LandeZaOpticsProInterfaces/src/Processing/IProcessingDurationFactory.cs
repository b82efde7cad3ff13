namespace LandeZa.OpticsPro.Interfaces.Processing
{
    /// <summary>
    /// Creates the durations of processing items.
    /// </summary>
    public interface IProcessingDurationFactory
    {
        /// <summary>
        /// Builds durations from the service statistics, so estimates reflect past runs.
        /// </summary>
        IProcessingDuration Create(IProcessingItem processingItem, IProcessingServiceStatistics processingServiceStatistics);
    }
}
