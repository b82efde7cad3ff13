namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Controles the number of processing units on the machine
    /// </summary>
    [ExportModuleType]
    public interface IProcessingOptimizer : ISharedModule
    {
        /// <summary>
        /// Get the max number of processing unit
        /// </summary>
        uint MaxProcessingUnitCount { get; }

        /// <summary>
        /// Get / Set the desired number of processing unit
        /// </summary>
        uint DesiredProcessingUnitCount { get; set; }

        /// <summary>
        /// Get the number of processing unit optimal for an image format
        /// </summary>
        /// <param name="imageFormat">The image format.</param>
        /// <returns>The optimal number of processing units.</returns>
        uint ComputeOptimalProcessingUnitCount(IProcessingImageFormat imageFormat);

        /// <summary>
        /// Get the numbe of algoInterface to use for a processing thread
        /// </summary>
        /// <param name="imageFormat">The image format.</param>
        /// <returns>The optimal pool size.</returns>
        uint GetOptimalAlgoPoolSize(IProcessingImageFormat imageFormat);

        /// <summary>
        /// Gets the number of processing of a processing thread
        /// </summary>
        /// <param name="imageFormat">The image format.</param>
        /// <returns>The optimal number of processing threads.</returns>
        uint GetOptimalProcessingThreadCount(IProcessingImageFormat imageFormat);
    }
}
