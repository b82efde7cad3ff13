/*
 * Keeps live counters, elapsed time, remaining time and percent progress for the items of a
 * processing service. It listens to the service's item collection and status, and to each item's
 * status changes. A one-second timer, started when any item begins processing, recomputes
 * durations on a thread-pool thread under lockList. Estimates for individual items come from up to
 * 100 recent (duration, image size) samples per RGB or raw mode. Those samples are loaded in the
 * background at construction, and every reader blocks on initDurationsEvent until the load has
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.DataBinding.Extensions;

namespace LandeZa.OpticsPro.Processing
{
    internal class ProcessingServiceStatistics : IProcessingServiceStatistics, INotifyPropertyChanged
    {
        #region Constants
        /// <summary>
        /// Capacity of each duration history queue, and the number of samples requested when the
        /// history is loaded.
        /// </summary>
        private const int LastDurationsCount = 100;
        /// <summary>
        /// Timer interval in milliseconds between statistics refreshes.
        /// </summary>
        private const int TimerDelay         = 1000;
        /// <summary>
        /// Reference size for default estimates: an RGB image of size 15,000,000 is expected to
        /// take 60 seconds, and a raw one 120.
        /// </summary>
        private const double DefaultImageSize      = 15000.0 * 1000.0;
        private const double DefaultDurationRgb    = 60.0;
        private const double DefaultDurationRaw    = 120.0;
        #endregion Constants

        #region Private fields
        /// <summary>
        /// Every item seen in an Add notification, kept after it finishes; guarded by lockList
        /// because the timer thread enumerates it while handlers add to it.
        /// </summary>
        private readonly List<IProcessingItem> items = new List<IProcessingItem>();
        private readonly System.Timers.Timer elapsedTimer;
        private readonly object lockList = new object();
        private readonly IProcessingService processingService;
        /// <summary>
        /// Tuples of (elapsed processing time, image size) for finished RGB items, oldest first,
        /// capped at LastDurationsCount; InitLastDurations replaces the whole queue when history
        /// loads.
        /// </summary>
        private Queue<Tuple<TimeSpan, long>> rgbLastDurations = new Queue<Tuple<TimeSpan, long>>();
        private Queue<Tuple<TimeSpan, long>> rawLastDurations = new Queue<Tuple<TimeSpan, long>>();
        /// <summary>
        /// Unset until the background history load ends; every path that reads or appends the
        /// queues waits on it first.
        /// </summary>
        private ManualResetEventSlim initDurationsEvent = new ManualResetEventSlim(false);

        #region Properties fields

        private UInt32 itemsToProcessCount;
        private UInt32 itemsProcessedCount;
        private UInt32 itemsProcessedWithErrorCount;
        private UInt32 itemsCount;
        private TimeSpan elapsedDuration;
        private TimeSpan remaingDuration;
        /// <summary>
        /// Null between runs; ComputeStatistics sets it on the first tick and StopProgression
        /// clears it, so elapsed time counts from the first tick after an item starts processing.
        /// </summary>
        private DateTime? startDate;
        private Int32 globalProgression;

        #endregion Properties fields
        #endregion Private fields

        #region Constructor
        public ProcessingServiceStatistics(IProcessingService processingService)
        {
            this.processingService = processingService;
            this.processingService.StatusChanged += ProcessingServiceStatusChanged;
            this.processingService.Items.CollectionChanged += ServiceItemsCollectionChanged;

            // The timer is created stopped and is only started when an item reports Processing;
            // its Elapsed runs on a thread-pool thread.
            elapsedTimer = new System.Timers.Timer(TimerDelay);
            elapsedTimer.Elapsed += (sender, e) => ComputeStatistics();
            
            // History is loaded off the constructing thread, so construction does not wait for it,
            // but the first estimate or recorded duration does.
            ThreadPool.QueueUserWorkItem((data) => InitLastDurations(LastDurationsCount));
        }
        #endregion Constructor

        #region IProcessingServiceStatistics
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Properties
        public UInt32 ItemsToProcessCount
        {
            get { return itemsToProcessCount; }
            private set
            {
                // The setter raises PropertyChanged only when the value actually changes; the
                // other counters and durations use the same pattern.
                if (this.itemsToProcessCount != value)
                {
                    this.itemsToProcessCount = value;
                    this.PropertyChanged.Notify(() => ItemsToProcessCount);
                }
            }
        }
        public UInt32 ItemsProcessedCount
        {
            get { return itemsProcessedCount; }
            private set
            {
                if (this.itemsProcessedCount != value)
                {
                    this.itemsProcessedCount = value;
                    this.PropertyChanged.Notify(() => ItemsProcessedCount);
                }
            }
        }
        public UInt32 ItemsProcessedWithErrorCount
        {
            get { return itemsProcessedWithErrorCount; }
            private set
            {
                if (this.itemsProcessedWithErrorCount != value)
                {
                    this.itemsProcessedWithErrorCount = value;
                    this.PropertyChanged.Notify(() => ItemsProcessedWithErrorCount);
                }
            }
        }
        public UInt32 ItemsCount
        {
            get { return itemsCount; }
            private set
            {
                if (this.itemsCount != value)
                {
                    this.itemsCount = value;
                    this.PropertyChanged.Notify(() => ItemsCount);
                }
            }
        }
        public TimeSpan ElapsedDuration
        {
            get { return elapsedDuration; }
            private set
            {
                if (this.elapsedDuration != value)
                {
                    this.elapsedDuration = value;
                    this.PropertyChanged.Notify(() => ElapsedDuration);
                }
            }
        }
        public TimeSpan RemainingDuration
        {
            get { return remaingDuration; }
            private set
            {
                if (this.remaingDuration != value)
                {
                    this.remaingDuration = value;
                    this.PropertyChanged.Notify(() => RemainingDuration);
                }
            }
        }
        public Int32 GlobalProgression
        {
            get { return globalProgression; }
            private set
            {
                if (this.globalProgression != value)
                {
                    this.globalProgression = value;
                    this.PropertyChanged.Notify(() => GlobalProgression);
                }
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Decrements the counter matching the item's current status plus the total; an item in
        /// Processing, Stopped or any other status leaves every counter unchanged, and the items
        /// list is not touched.
        /// </summary>
        public void RemoveProcessedItem(IProcessingItem item)
        {
            switch (item.Status)
            {
                case ProcessingItemStatus.Error:
                    ItemsProcessedWithErrorCount --;
                    ItemsCount                   --;
                    break;

                case ProcessingItemStatus.Success:
                    ItemsProcessedCount --;
                    ItemsCount          --;
                    break;

                case ProcessingItemStatus.Waiting:
                    ItemsToProcessCount --;
                    ItemsCount          --;
                    break;

                default:
                    return;
            }
        }
        #endregion Methods
        #endregion IProcessingServiceStatistics

        #region Event methods
        private void ServiceItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each new item is cast to the concrete ProcessingItem, so any other
                    // IProcessingItem in NewItems throws InvalidCastException.
                    foreach (ProcessingItem item in e.NewItems)
                    {
                        lock(lockList) { items.Add(item); }
                        ItemsCount ++;
                        item.ProcessingItemStatusChanged += ItemProcessingItemStatusChanged;
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    lock(lockList)
                    {
                        foreach (var resetItem in items)
                        {
                            resetItem.ProcessingItemStatusChanged -= ItemProcessingItemStatusChanged;
                        }
                        items.Clear();
                    }
                    // A reset zeroes all counters and detaches the status handlers from items that
                    // had not finished.
                    ItemsCount = 0;
                    ItemsProcessedCount = 0;
                    ItemsProcessedWithErrorCount = 0;
                    ItemsToProcessCount = 0;
                    break;

                // Remove, Replace and Move are ignored here; counters for removed items are
                // lowered through RemoveProcessedItem instead.
                default:
                    return;
            }
        }

        private void ItemProcessingItemStatusChanged(IProcessingItem sender, ProcessingItemStatus status)
        {
            switch (status)
            {
                // An item entering Waiting adds one to the work still to do; ItemsCount was
                // already raised when the item was added.
                case ProcessingItemStatus.Waiting:
                    ItemsToProcessCount ++;
                    break;

                case ProcessingItemStatus.Processing:
                    elapsedTimer.Start();
                    break;

                // The duration is recorded before unsubscribing; unsubscribing on each final
                // status stops later notifications from the same item from changing the counters
                // again.
                case ProcessingItemStatus.Success:
                    UpdateLastDuration(sender);
                    sender.ProcessingItemStatusChanged -= ItemProcessingItemStatusChanged;
                    ItemsProcessedCount ++;
                    ItemsToProcessCount --;
                    break;

                case ProcessingItemStatus.Error:
                    sender.ProcessingItemStatusChanged -= ItemProcessingItemStatusChanged;
                    ItemsProcessedWithErrorCount ++;
                    ItemsToProcessCount --;
                    break;

                // A stopped item leaves both the to-process count and the total, unlike an errored
                // item, which stays in the total.
                case ProcessingItemStatus.Stopped:
                    sender.ProcessingItemStatusChanged -= ItemProcessingItemStatusChanged;
                    ItemsToProcessCount --;
                    ItemsCount          --;
                    break;

                default:
                    return;
            }
        }

        private void ProcessingServiceStatusChanged(IProcessingService sender, ProcessingServiceStatus status)
        {
            switch (status)
            {
                // A new run restarts the displayed elapsed time and progress; startDate was
                // cleared by the last StopProgression.
                case ProcessingServiceStatus.Processing:
                    ElapsedDuration = TimeSpan.Zero;
                    GlobalProgression = 0;
                    break;

                // Stops the timer and zeroes remaining time before asking the service itself to
                // stop.
                case ProcessingServiceStatus.Idle:
                    StopProgression();
                    processingService.Stop();
                    break;

                default:
                    return;
            }
        }
        #endregion Event methods

        #region Compute statistics
        private Queue<Tuple<TimeSpan, long>> RgbLastDurations
        {
            get
            {
                // Blocks the caller until InitLastDurations has finished, successfully or not.
                initDurationsEvent.Wait();
                return rgbLastDurations;
            }
        }

        private Queue<Tuple<TimeSpan, long>> RawLastDurations
        {
            get
            {
                initDurationsEvent.Wait();
                return rawLastDurations;
            }
        }

        private void ComputeStatistics()
        {
            // Runs on every timer tick; the whole computation holds lockList so the item list
            // cannot change while it is filtered.
            lock(lockList)
            {
                if (!startDate.HasValue)
                {
                    startDate = DateTime.UtcNow;
                }

                ElapsedDuration = DateTime.UtcNow - startDate.Value;

                // Where is deferred, so the status filter is re-evaluated by Any and by each
                // helper below, all inside the lock.
                var allItems = items.Where(item => item.Status == ProcessingItemStatus.Waiting
                                                || item.Status == ProcessingItemStatus.Processing);
                // With nothing waiting or processing, the run is treated as finished and the timer
                // stops.
                if (allItems.Any() == false)
                {
                    StopProgression();
                    return;
                }

                var processingItemsRemainingDuration = ComputeProcessingItemsRemainingDuration(allItems);
                // Remaining time is the longest still-running item plus the time needed to drain
                // the waiting items across the processing channels.
                RemainingDuration = processingItemsRemainingDuration + ComputeWaitingRemainingDuration(allItems);
                GlobalProgression = ComputeGlobalProgression();
            }
        }

        private void StopProgression()
        {
            elapsedTimer.Stop();
            RemainingDuration = TimeSpan.Zero;
            // Progress is set to LastDurationsCount, which is 100.
            GlobalProgression = LastDurationsCount;
            startDate = null;
        }

        private static TimeSpan ComputeProcessingItemsRemainingDuration(IEnumerable<IProcessingItem> allItems)
        {
            var processingItems = allItems.Where(item => item.Status == ProcessingItemStatus.Processing);
            if (processingItems.Any())
            {
                // Running items proceed side by side, so the longest remaining one bounds when
                // they all finish; with none running, zero is returned.
                return processingItems.Max(item => item.RemainingDuration);
            }
            return TimeSpan.Zero;
        }

        private void InitLastDurations(int count)
        {
            try
            {
                var queueRgb = DopOutputItemHandler.GetLastOutputItemsProcessDuration(count, DopOutputItemHandler.Mode.Rgb);
                if (queueRgb != null)
                {
                    rgbLastDurations = queueRgb;
                }
                
                var queueRaw = DopOutputItemHandler.GetLastOutputItemsProcessDuration(count, DopOutputItemHandler.Mode.Raw);
                if (queueRaw != null)
                {
                    rawLastDurations = queueRaw;
                }
            }
            catch (Exception)
            {
                // Without history the default durations apply.
            }
            finally
            {
                // Set in finally, so waiting readers are released even when loading throws; the
                // queues may then stay empty.
                initDurationsEvent.Set();
            }
        }

        private void UpdateLastDuration(IProcessingItem item)
        {
            // Without an image size no throughput can be derived, so the sample is skipped.
            if (!item.Source.Metadata.ImageSize.HasValue)
            {
                return;
            }

            // Waiting ensures the sample lands in the loaded queue; before the load ends,
            // InitLastDurations would replace the queue and drop it.
            initDurationsEvent.Wait();
            
            var queue = item.Source.Metadata.IsRaw 
                      ? RawLastDurations
                      : RgbLastDurations;
            
            queue.Enqueue(new Tuple<TimeSpan, long>(item.ElapsedDuration, item.Source.Metadata.ImageSize.Value));

            // Keeps at most LastDurationsCount samples by discarding the oldest.
            if (queue.Count > LastDurationsCount)
            {
                queue.Dequeue();
            }
        }

        /// <summary>
        /// Estimates an item's duration from its image size and the average throughput of its mode;
        /// an item without a source gets zero.
        /// </summary>
        public TimeSpan ComputeExpectedDuration(IProcessingItem item)
        {
            initDurationsEvent.Wait();
            
            if (item.Source == null)
            {
                return new TimeSpan(0);
            }

            var durations = item.Source.Metadata.IsRaw
                          ? RawLastDurations
                          : RgbLastDurations;
            
            if (durations != null && durations.Any())
            {
                // Each sample gives size per second, and the average is used. For example, samples
                // (10 s, 50,000,000) and (20 s, 60,000,000) give 5,000,000 and 3,000,000,
                // averaging 4,000,000, so a 20,000,000 image takes 5 seconds; a missing image size
                // yields zero.
                return TimeSpan.FromSeconds(item.Source.Metadata.ImageSize.GetValueOrDefault() / durations.Average(a => a.Item2 / a.Item1.TotalSeconds));
            }

            // With no history, the estimate scales the default duration by the size ratio: a
            // 30,000,000 RGB image gives 30,000,000 / 15,000,000 × 60 = 120 seconds, and 240 if
            // raw.
            return TimeSpan.FromSeconds(item.Source.Metadata.ImageSize.GetValueOrDefault() / DefaultImageSize * (item.Source.Metadata.IsRaw ? DefaultDurationRaw : DefaultDurationRgb));
        }

        private static TimeSpan ComputeWaitingRemainingDuration(IEnumerable<IProcessingItem> allItems)
        {
            var maxDuration = TimeSpan.Zero;
            var waitingItems = allItems.Where(item => item.Status == ProcessingItemStatus.Waiting);
            if (waitingItems.Any())
            {
                // One slot per configured DopCor process, each accumulating the waiting time
                // assigned to it.
                var totalChannelDuration = new TimeSpan[Properties.Settings.Default.DopProcessCount];

                foreach (var item in waitingItems)
                {
                    // Each waiting item goes to the least-loaded slot, the lowest index on ties.
                    // With two slots and items of 10, 20 and 30 seconds, the slots end at 40 and
                    // 20, so 40 seconds is returned.
                    var freerChannel = Array.IndexOf(totalChannelDuration, totalChannelDuration.Min());
                    if (freerChannel >= 0)
                    {
                        totalChannelDuration[freerChannel] += item.RemainingDuration;
                    }
                }
                
                maxDuration = totalChannelDuration.Max();
            }
            return maxDuration;
        }

        private int ComputeGlobalProgression()
        {
            var elapsedduration = ElapsedDuration;
            // Elapsed as a share of elapsed plus remaining: 30 s elapsed with 90 s remaining gives
            // 25.
            return (int)((elapsedduration.TotalSeconds / (ElapsedDuration.TotalSeconds + RemainingDuration.TotalSeconds)) * 100.0);
        }
        #endregion Compute statistics
    }
}
