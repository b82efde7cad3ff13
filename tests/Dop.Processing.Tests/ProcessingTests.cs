/*
 * Tests three parts of the processing queue against hand-built doubles. The optimizer test uses a
 * ProcessingOptimizer subclass with a fixed machine, a memory table that asks the same amount for
 * every image, and a queue of five waiting items. It reads unit and thread counts under a given
 * MaxDopCorProcesses setting. The statistics test runs the real ProcessingServiceStatistics with
 * no history, and the queue test runs a real ProcessingService between InitService and
 * CloseService while it records every ProcessingListChanged event.
 */
namespace Dop.Processing.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using LandeZa.OpticsPro.OutputSettings;
    using Solvanex.Processing;
    using Solvanex.Processing.Properties;
    using Solvanex.Processing.Statistics;
    using Xunit;

    // G1: the processing queue (ProcessingService, its statistics) and the rule the unit pool
    // asks before it starts another DopCor process (ProcessingOptimizer).
    public class ProcessingTests
    {
        [Fact]
        public void The_pool_is_allowed_no_more_DopCor_units_than_MaxDopCorProcesses()
        {
            // The queue reports five items still to process and none done; it is handed to the
            // optimizer together with the memory table.
            var queue = new QueueOf(5);
            var optimizer = new EightThreadsAnd32GB(new HalfGigPerImage(), queue);
            var format = new Format();
            try
            {
                // MaxDopCorProcesses is a shared static setting that the optimizer result follows,
                // so it is set inside try and put back to 2 in finally.
                Settings.Default.MaxDopCorProcesses = 2;

                // Memory and processors would allow 8 units; the setting allows 2, and the
                // machine's 8 threads are shared between them.
                Assert.Equal(2u, optimizer.ComputeOptimalProcessingUnitCount(format));
                // Eight threads divided between the two allowed units gives 4 threads per unit.
                Assert.Equal(4u, optimizer.GetOptimalProcessingThreadCount(format));

                // The preference is stored capped by what the machine allows.
                optimizer.DesiredProcessingUnitCount = 100;
                // The 100 is stored as 8, the thread count the subclass reports, and it shows up
                // in MaxDopCorProcesses, so that setting holds this preference.
                Assert.Equal(8, Settings.Default.MaxDopCorProcesses);
            }
            finally
            {
                // Restores the value for the other tests in the process, even when an assertion
                // above has failed.
                Settings.Default.MaxDopCorProcesses = 2;
            }
        }

        [Fact]
        public void Without_a_duration_history_an_item_is_expected_to_take_the_default_time()
        {
            // No catalogue is open, so the history fails to load: a raw image of 24 Mpx takes the
            // default 30 s.
            var statistics = new ProcessingServiceStatistics();

            // The file name does not decide the estimate: every Source reports the
            // 24,000,000-pixel raw Format below.
            Assert.Equal(TimeSpan.FromSeconds(30), statistics.ComputeExpectedDuration(new Item(new Source("a.jpg"))));
        }

        [Fact]
        public void A_queued_batch_is_announced_counted_and_an_item_removed_once_is_cancelled()
        {
            var service = new ProcessingService();
            // The statistics object is built on the service before anything is queued, so its
            // counts follow each later add and remove; NoHistory keeps its durations at zero.
            var statistics = new ProcessingItemQueueStatistics(service, new NoHistory());
            var changes = new List<Tuple<ListChangedAction, IProcessingItem[]>>();
            // The items are copied when each event is raised, so the record keeps what that event
            // reported.
            service.ProcessingListChanged += (action, items) => changes.Add(Tuple.Create(action, items.ToArray()));
            // The handler is attached before InitService, and CloseService in finally stops the
            // service even when an assertion fails.
            service.InitService();
            try
            {
                var first = new Item(new Source("a.jpg"));
                var second = new Item(new Source("b.jpg"));

                // Adding two items raises one Added event per item, in the order given, and leaves
                // each item Awaiting.
                service.AddItemsToQueue(new INotifiableProcessingItem[] { first, second });

                Assert.Equal(new[] { ListChangedAction.Added, ListChangedAction.Added }, changes.Select(c => c.Item1).ToArray());
                Assert.Equal(new IProcessingItem[] { first, second }, changes.SelectMany(c => c.Item2).ToArray());
                Assert.Equal(ProcessingItemStatus.Awaiting, first.Status);
                Assert.Equal(2u, statistics.ItemsCount);
                Assert.Equal(2u, statistics.ItemsToProcessCount);

                // The same item twice: it is cancelled, unregistered and reported once.
                service.RemoveItemsFromQueue(new IProcessingItem[] { first, first });

                Assert.Equal(ListChangedAction.Removed, changes.Last().Item1);
                Assert.Equal(new IProcessingItem[] { first }, changes.Last().Item2);
                Assert.Equal(ProcessingItemStatus.Cancelled, first.Status);
                // UnregisterEvents runs once, so the duplicate entry in the removal array has no
                // second effect.
                Assert.Equal(1, ((Source)first.ProcessingSource).Unregistered);
                // Only the second item is left, and both statistics counts drop from 2 to 1.
                Assert.Equal(new IProcessingItem[] { second }, service.GetItems<IProcessingItem>().ToArray());
                Assert.Equal(1u, statistics.ItemsCount);
                Assert.Equal(1u, statistics.ItemsToProcessCount);
            }
            finally
            {
                service.CloseService();
            }
        }

        /// <summary>
        /// Fixes the machine the optimizer sees at 32768 total memory with 1536 in use and eight
        /// processor threads, so the results do not depend on the host.
        /// </summary>
        private sealed class EightThreadsAnd32GB : ProcessingOptimizer
        {
            public EightThreadsAnd32GB(IImageMemoryTable imageMemoryTable, IProcessingQueueStatistics queue)
                : base(imageMemoryTable, queue)
            {
            }

            public override int TotalPhysicalMemory => 32768;

            internal override uint AvailablePhysicalMemory => 32768 - 1536;

            internal override uint ProcessorThreadCount => 8;
        }

        /// <summary>
        /// Every image needs 512, whatever its size or format, and every image can be displayed.
        /// </summary>
        private sealed class HalfGigPerImage : IImageMemoryTable
        {
            public bool CanDisplayImage(long imageDimensions, bool isRaw, PixelFormat pixelFormat) => true;

            public uint GetMinimumMemoryForItem(long imageDimensions, bool isRaw, PixelFormat pixelFormat) => 512;
        }

        /// <summary>
        /// Queue statistics frozen at construction. The event ignores handlers and never fires, and
        /// every item counts as still to process.
        /// </summary>
        private sealed class QueueOf : IProcessingQueueStatistics
        {
            public QueueOf(uint itemsToProcess)
            {
                ItemsToProcessCount = itemsToProcess;
            }

            public event Action StatisticsChanged { add { } remove { } }

            public uint ItemsToProcessCount { get; }

            public uint ItemsProcessedCount => 0;

            public uint ItemsProcessedWithErrorCount => 0;

            public uint ItemsCount => ItemsToProcessCount;

            public TimeSpan ElapsedDuration => TimeSpan.Zero;

            public TimeSpan RemainingDuration => TimeSpan.Zero;

            public int GlobalProgression => 0;
        }

        /// <summary>
        /// A single-frame raw format of 24,000,000 pixels with the default pixel format.
        /// </summary>
        private sealed class Format : IProcessingImageFormat
        {
            public long Dimensions => 24000000;

            public bool IsRaw => true;

            public bool IsMultiFrame => false;

            public PixelFormat PixelFormat => default(PixelFormat);
        }

        /// <summary>
        /// A duration history that records nothing and predicts zero for every item.
        /// </summary>
        private sealed class NoHistory : IProcessingServiceStatistics
        {
            public void UpdateLastDuration(IProcessingItem item)
            {
            }

            public TimeSpan ComputeExpectedDuration(IProcessingItem item) => TimeSpan.Zero;

            public TimeSpan ComputeProcessingItemsRemainingDuration(IEnumerable<IProcessingItem> items) => TimeSpan.Zero;

            public TimeSpan ComputeWaitingRemainingDuration(IEnumerable<IProcessingItem> items) => TimeSpan.Zero;
        }

        /// <summary>
        /// A concrete queue item over the base class, with one default file output setting and the
        /// NoHistory statistics; its second argument is null.
        /// </summary>
        private sealed class Item : ProcessingItemBase
        {
            public Item(IProcessingSource source)
                : base(source, null, new IFileOutputSettings[] { new FileOutputSettings() }, new NoHistory())
            {
            }
        }

        /// <summary>
        /// A source whose only behaviour is counting UnregisterEvents calls; the remove test reads
        /// that count through a cast.
        /// </summary>
        private sealed class Source : IProcessingSource
        {
            public Source(string name)
            {
                Name = name;
            }

            public int Unregistered { get; private set; }

            public string FullPath => "/photos/" + Name;

            public string Name { get; }

            public IProcessingImageFormat ImageFormat => new Format();

            public ImageRotation SourceRotation => default(ImageRotation);

            public ImageRotation UserRotation => default(ImageRotation);

            public bool HasSiblings => false;

            public int VirtualCopyIndex => 0;

            public void RegisterEvents()
            {
            }

            public void UnregisterEvents()
            {
                Unregistered++;
            }

            public ICorrectionSettings GetSettings() => null;
        }
    }
}
