using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.DataModels.Metadata;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.SystemInfos;
using System.Linq;

namespace LandeZa.OpticsPro.Processing
{
    /// <summary>
    /// This class is intended to optimize the multithread processing of the given <see cref="IProcessingItem"/>.
    /// Many attributes depend of user parameters in Store. If user whish to process faster he will need more memory and/or processor power. 
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ProcessingOptimizer : IProcessingOptimizer
    {
        #region Construct

        /// <summary>
        /// Creates a ProcessingOptimizer
        /// </summary>
        public ProcessingOptimizer()
            : this(PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetService<IProcessingService>().Statistics) { }

        /// <summary>
        /// Creates a ProcessingOptimizer with the given <see cref="IProcessingServiceStatistics"/>
        /// </summary>
        /// <param name="processingStatistics">The given ProcessingServiceStatistics</param>
        internal ProcessingOptimizer(IProcessingServiceStatistics processingStatistics)
        {
            this.processingStatistics = processingStatistics;

            // Memory figures are in megabytes and 1024 MB is held back from processing; for 8192
            // MB this gives 7168. A total at or under 1024 gives 0, because the max is taken on
            // the signed value before the cast.
            AvailablePhysicalMemory = (uint)Math.Max(TotalPhysicalMemory - 1024, 0);
            DefaultDopCorTileMemory = 512;
            DefaultDopCorAlgoMemory = 512;

            Log.Helper.Processing().Info("Initializing ProcessingOptimizer with {0} GB of RAM and {1} available threads", TotalPhysicalMemory / 1024, ProcessorThreadCount);
        }

        #endregion

        #region IProcessingOptimizer Implementations

        /// <summary>
        /// Gets the maximum processing unit count allowed.
        /// The maximum Processing Unit count depends on number of processor available.
        /// <remarks>Minimum of 1.</remarks>
        /// </summary>
        public uint MaxProcessingUnitCount
        {
            // The smaller of the memory-bound and processor-bound counts, never below 1.
            get { return Math.Max(1, Math.Min(ComputeMaxUnitCountFromMemory(), ComputeMaxUnitCountFromProcessor())); }
        }

        /// <summary>
        /// Gets or sets the desired processing unit count.
        /// If the setter gets a value greater than the maximum allowed it will cap it automatically by <see cref="MaxProcessingUnitCount"/>.
        /// </summary>
        public virtual uint DesiredProcessingUnitCount
        {
            get
            {
                // The stored setting is capped on every read, so a value saved on a larger machine
                // still yields a count this machine can run.
                return (uint)Math.Min(MaxProcessingUnitCount, Properties.Settings.Default.DopProcessCount);
            }
            set
            {
                // The cap is applied before storing, so the setting never holds more than the
                // current maximum.
                Properties.Settings.Default.DopProcessCount = (int)Math.Min(MaxProcessingUnitCount, value);
            }
        }

        /// <summary>
        /// Gets total physical memory on the system
        /// </summary>
        public virtual int TotalPhysicalMemory
        {
            get
            {
                MemoryInfo info = MemoryInfoCollector.GetMemoryInfo();
                // Shifting by 20 converts bytes to megabytes; for example 17179869184 bytes gives
                // 16384.
                return Math.Max(0, (int)(info.totalPhysicalSize >> 20));
            }
        }

        /// <summary>
        /// Computes the optimal number of Processing Unit with the given <see cref="IProcessingItem"/>.
        /// </summary>
        /// <param name="itemToProcess">Item to process</param>
        /// <returns>the optimal number of Processing Unit count</returns>
        public virtual uint ComputeOptimalProcessingUnitCount(IProcessingItem itemToProcess)
        {
            //Get optimal processing unit count based on memory and minimum processor available
            uint maxUnitFromMemory = ComputeMaxUnitCountFromMemory(itemToProcess);
            uint maxUnitFromProcessor = ComputeMaxUnitCountFromProcessor();

            // The result is the smallest of the memory bound, the processor bound and the user's
            // desired count, and is at least 1.
            return Math.Max(1, Math.Min(Math.Min(maxUnitFromMemory, maxUnitFromProcessor), DesiredProcessingUnitCount)); //Minimum of three parameters
        }

        /// <summary>
        /// Gets the optimized Algo's Pool size
        /// </summary>
        /// <param name="itemToProcess">Item to process</param>
        /// <returns>The optimized Algo's Pool size</returns>
        public uint GetOptimalAlgoPoolSize(IProcessingItem itemToProcess)
        {
            return itemToProcess == null ? DefaultDopCorAlgoMemory : ImageMemoryTable.Instance.GetMinimumMemoryForItem(itemToProcess.ImageDimensions, itemToProcess.ImageIsRaw, itemToProcess.ImagePixelFormat);
        }

        /// <summary>
        /// Gets the optimal processing thread count. 
        /// </summary>
        /// <param name="itemToProcess">The item to process</param>
        /// <returns>the optimal processing thread count for the given item</returns>
        public uint GetOptimalProcessingThreadCount(IProcessingItem itemToProcess)
        {
            // Get optimal count of processing unit based on memory, minimum processor available and to process item count
            uint optimalPUCount = Math.Min(ComputeOptimalProcessingUnitCount(itemToProcess), Math.Max(processingStatistics.ItemsToProcessCount, 1));

            // Divide processor for uniform processing distribution
            double dividedProcessorFloat = ProcessorThreadCount / (double)optimalPUCount;

            // Round to nearest integer.
            const uint maxProcessingThreadCount = 8;
            // Adding 0.5 before flooring rounds half up; for 8 threads and 3 units, 2.67 becomes
            // 3.
            uint dividedProcessorInt = (uint)Math.Floor(dividedProcessorFloat + 0.5);
            // Each unit is capped at maxProcessingThreadCount threads whatever the processor
            // count.
            if (dividedProcessorInt > maxProcessingThreadCount)
            {
                Log.Helper.DopCor().Warn("Downgrade max processing threads from {0} to {1}", dividedProcessorInt, maxProcessingThreadCount);
                dividedProcessorInt = maxProcessingThreadCount;
            }

            return dividedProcessorInt;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets The available physical memory for Landeza Process
        /// </summary>
        internal virtual uint AvailablePhysicalMemory { get; private set; }

        /// <summary>
        /// Gets the logical processor thread count.
        /// </summary>
        internal virtual uint ProcessorThreadCount { get { return (uint)Environment.ProcessorCount; } }

        /// <summary>
        /// Gets the default DopCor Tile memory pool size.
        /// </summary>
        internal virtual uint DefaultDopCorTileMemory { get; private set; }

        /// <summary>
        /// Gets the default Algo pool memory of DopCor.
        /// </summary>
        internal virtual uint DefaultDopCorAlgoMemory { get; private set; }

        #endregion

        #region Private routines

        /// <summary>
        /// Get optimial count of Processing item from maximum memory allowed.
        /// </summary>
        private uint ComputeMaxUnitCountFromMemory(IProcessingItem itemToProcess = null)
        {
            uint optimalAlgoPoolSize = itemToProcess == null ? DefaultDopCorAlgoMemory : GetOptimalAlgoPoolSize(itemToProcess);
            // Each unit needs one tile pool plus one algo pool; with 7168 MB available and 512 +
            // 512 MB per unit, this gives 7 units. The result is at least 1 even when no memory is
            // available.
            return Math.Max(1, (uint)Math.Floor((AvailablePhysicalMemory / (double)(DefaultDopCorTileMemory + optimalAlgoPoolSize)) + 0.5));
        }

        /// <summary>
        /// Get optimial count of Processing from maximum motherboard capacity.
        /// </summary>
        private uint ComputeMaxUnitCountFromProcessor()
        {
            // Environment.ProcessorCount counts logical processors.
            return Math.Max(1, ProcessorThreadCount);
        }

        #endregion

        #region Members

        private readonly IProcessingServiceStatistics processingStatistics;

        private const uint MaxProcessingThreadCount = 8; // See GetOptimalProcessingThreadCount also

        #endregion

    }

    /// <summary>
    /// Log Extension for <see cref="ILogger"/> Processing
    /// </summary>
    public static class ProcessingLogExtension
    {
        private static readonly ILogger ProcessingLogger = LoggerManager.Instance.GetLogger("Processing");

        /// <summary>
        /// Gets the <see cref="ILogger"/> Processing logger
        /// </summary>
        /// <param name="log">The Log class to extends</param>
        /// <returns>The <see cref="ILogger"/> associated</returns>
        public static ILogger Processing(this Log log)
        {
            return ProcessingLogger;
        }
    }
}
