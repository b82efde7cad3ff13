/*
 * Decides how many processing units may run side by side and how many threads each one gets. It
 * weighs physical memory, processor thread count, the user's MaxDopCorProcesses setting and the
 * number of queued items. Memory is counted in megabytes: total RAM minus a fixed 1536 MB reserve
 * gives the budget, and each unit is charged its tile memory plus its algo pool memory. The
 * internal virtual members near the end let tests substitute memory and processor values.
 */
namespace Solvanex.Processing
{
    using System;
    using System.ComponentModel.Composition;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;
    using PelveNex.SystemInfos;
    using Solvanex.Processing.Properties;

    /// <summary>
    /// Shared creation policy gives one instance per MEF container, so every importer sees the same
    /// optimizer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ProcessingOptimizer : IProcessingOptimizer, ISharedModule
    {
        /// <summary>
        /// Upper bound on the threads handed to a single unit by GetOptimalProcessingThreadCount.
        /// </summary>
        private const uint MaxProcessingThreadCount = 8u;
        private const uint OpticsProMemory = 1536u; // MB

        private readonly IImageMemoryTable imageMemoryTable;
        private readonly IProcessingQueueStatistics processingQueueStatistics;

        /// <summary>
        /// MEF calls this constructor and resolves the queue statistics by the
        /// "IProcessingQueueStatistics" contract name.
        /// </summary>
        [ImportingConstructor]
        internal ProcessingOptimizer(
            IImageMemoryTable imageMemoryTable,
            [Import("IProcessingQueueStatistics")] IProcessingQueueStatistics processingQueueStatistics)
        {
            if (imageMemoryTable == null)
            {
                throw new ArgumentNullException("imageMemoryTable");
            }

            if (processingQueueStatistics == null)
            {
                throw new ArgumentNullException("processingQueueStatistics");
            }

            this.imageMemoryTable = imageMemoryTable;
            this.processingQueueStatistics = processingQueueStatistics;

            // int minus uint is computed as long, so a machine with less than 1536 MB gives 0
            // rather than wrapping. For example, 8192 MB total leaves 6656 MB. The value is
            // computed only once, here.
            AvailablePhysicalMemory = (uint)Math.Max(TotalPhysicalMemory - OpticsProMemory, 0);

            DefaultSolvanexCorTileMemory = 1024u;
            DefaultSolvanexCorAlgoPoolMemory = 512u;

            // Integer division truncates the logged size, so 6000 MB is reported as 5 GB.
            Log.Helper.Processing().Info("Initializing ProcessingOptimizer with {0} GB of RAM and {1} available threads",
                                  TotalPhysicalMemory / 1024, ProcessorThreadCount);
        }

        public uint MaxProcessingUnitCount
        {
            get
            {
                var maxFromMemory = ComputeMaxUnitCountFromMemory();
                var maxFromProcessor = ComputeMaxUnitCountFromProcessor();

                // The smaller of the memory limit and the processor limit, never below 1.
                return Math.Max(1, Math.Min(maxFromMemory, maxFromProcessor));
            }
        }

        public virtual uint DesiredProcessingUnitCount
        {
            // The user setting is capped by the hardware limit on read, and the setter stores the
            // requested value after capping it the same way.
            get { return (uint)Math.Min(MaxProcessingUnitCount, Settings.Default.MaxDopCorProcesses); }
            set { Settings.Default.MaxDopCorProcesses = (int)Math.Min(MaxProcessingUnitCount, value); }
        }

        public virtual int TotalPhysicalMemory
        {
            get
            {
                var memInfo = MemoryInfoCollector.GetMemoryInfo(); // bytes
                // Shifting the byte count right by 20 converts it to megabytes; a negative result
                // after the int cast is clamped to 0.
                return Math.Max(0, (int)(memInfo.totalPhysicalSize >> 20));
            }
        }

        #region For unit tests purpose only
        internal virtual uint AvailablePhysicalMemory { get; private set; }
        internal virtual uint ProcessorThreadCount
        {
            get
            {
                return (uint)Environment.ProcessorCount;
            }
        }
        internal virtual uint DefaultSolvanexCorTileMemory { get; private set; }
        internal virtual uint DefaultSolvanexCorAlgoPoolMemory { get; private set; }
        #endregion

        public virtual uint ComputeOptimalProcessingUnitCount(IProcessingImageFormat imageFormat)
        {
            uint maxFromMemory = ComputeMaxUnitCountFromMemory(imageFormat);

            uint maxFromProcessor = ComputeMaxUnitCountFromProcessor();

            // Example: a memory limit of 4, 8 processor threads and a desired count of 2 give 2
            // units.
            return Math.Max(1, Math.Min(Math.Min(maxFromMemory, maxFromProcessor), DesiredProcessingUnitCount));
        }

        public uint GetOptimalAlgoPoolSize(IProcessingImageFormat imageFormat)
        {
            if (imageFormat == null)
            {
                throw new ArgumentNullException("imageFormat");
            }

            // The result is added to the megabyte-based tile memory in
            // ComputeMaxUnitCountFromMemory.
            return imageMemoryTable.GetMinimumMemoryForItem(
                imageFormat.Dimensions,
                imageFormat.IsRaw,
                 imageFormat.PixelFormat);
        }

        public uint GetOptimalProcessingThreadCount(IProcessingImageFormat imageFormat)
        {
            // Caps the unit count by the items still waiting, with at least 1, so a short queue
            // spreads the processor threads over fewer units. Example: 8 threads, an optimal count
            // of 4 and 2 queued items give 2 units.
            uint unitCount = Math.Min(
                ComputeOptimalProcessingUnitCount(imageFormat),
                Math.Max(processingQueueStatistics.ItemsToProcessCount, 1));


            // Rounds to the nearest whole number: 8 threads over 3 units is 2.67, giving 3.
            // unitCount never exceeds ProcessorThreadCount, so the result is at least 1.
            uint processingThreadCountPerUnit = (uint)Math.Floor((double)ProcessorThreadCount / unitCount + 0.5);

            // Example: 32 threads over 2 units gives 16, which is cut to 8.
            if (processingThreadCountPerUnit > MaxProcessingThreadCount)
            {
                Log.Helper.DopCor().Warn("Downgrade max processing threads from {0} to {1}", processingThreadCountPerUnit, MaxProcessingThreadCount);
                processingThreadCountPerUnit = MaxProcessingThreadCount;
            }

            return processingThreadCountPerUnit;
        }

        private uint ComputeMaxUnitCountFromMemory(IProcessingImageFormat imageFormat = null)
        {
            // With no image format, the default pool of 512 MB is used.
            var algoPoolMemory = imageFormat == null
                ? DefaultSolvanexCorAlgoPoolMemory
                : GetOptimalAlgoPoolSize(imageFormat);

            // Rounds to the nearest whole number, never below 1. Example: 6656 MB / (1024 + 512) =
            // 4.33, giving 4 units; 7000 MB gives 4.56, which rounds up to 5.
            return Math.Max(1, (uint)Math.Floor((double)AvailablePhysicalMemory / (DefaultSolvanexCorTileMemory + algoPoolMemory) + 0.5));
        }

        private uint ComputeMaxUnitCountFromProcessor()
        {
            return Math.Max(1, ProcessorThreadCount);
        }
    }
}
