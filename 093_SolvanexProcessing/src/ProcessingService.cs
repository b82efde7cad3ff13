/*
 * Queues processing items, runs each one on a unit taken from a shared pool, and reports list,
 * status and batch-completion events. Items added to the queue get a worker that is registered in
 * the item set, announced as Added, set to awaiting, and then put on the prioritized queue. The
 * queue callback takes a pool unit, records the worker and unit pair, and runs the worker on the
 * thread pool. ItemStatusChanged frees the unit when the worker ends and raises BatchProcessed
 * once nothing is awaiting or in process. InitService (queues and Started status) and Init (unit
 * pool) must both run before work is queued.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger;
using PelveNex.Logger.Attributes;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PostSharp.Aspects;
using PostSharp.Patterns.Model;

namespace Solvanex.Processing
{
    [Service][ProcessingLog]
    [ServiceInitOrder(500)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ProcessingService : IProcessingService
    {
        #region Fields

        /// <summary>
        /// Pairs each running worker with the pool unit it holds. ProcessItem adds an entry and
        /// ItemStatusChanged removes it when it hands the unit back.
        /// </summary>
        private readonly SynchronizedCollection<Tuple<ProcessingItemWorker, ProcessingUnit>> itemsInProcess = new SynchronizedCollection<Tuple<ProcessingItemWorker, ProcessingUnit>>();
        /// <summary>
        /// Receives the items given to RemoveItemFromQueueAsync so that RemoveItemFromQueueWorker
        /// removes them on a background thread.
        /// </summary>
        private BackgroundQueue<IProcessingItem> removeItemFromQueueBackgroundQueue;
        private IPrioritizedBackgroundQueue<ProcessingItemWorker> processingQueue;
        /// <summary>
        /// Stays null until Init runs, and Init uses that to refuse a second call.
        /// </summary>
        private ProcessingUnitPool processingUnitPool;
        private ProcessingServiceStatus status;
        /// <summary>
        /// Guards items, itemsInProcess and the cancellation re-check in ProcessItem.
        /// RemoveItemsFromQueue takes it again while Clear holds it, which works because Monitor
        /// locks are reentrant on one thread.
        /// </summary>
        private readonly object syncObject = new object();
        /// <summary>
        /// Holds every worker added and not yet removed, finished ones included. The
        /// batch-completion check reads the status of every entry here.
        /// </summary>
        private readonly HashSet<ProcessingItemWorker> items = new HashSet<ProcessingItemWorker>();

        #endregion Fields

        #region Events

        public event StatusChangedEventHandler StatusChanged;

        public event BatchProcessesHandler BatchProcessed;

        public event ProcessingListChangedHandler ProcessingListChanged;

        #endregion Events

        #region Properties

        public ProcessingServiceStatus Status
        {
            get { return status; }
            // StatusChanged is raised only on a real change. CloseService writes the field
            // directly, so it raises no event.
            private set
            {
                if (value != status)
                {
                    status = value;
                    RaiseStatusChanged(status);
                }
            }
        }

        /// <summary>
        /// True while at least one worker holds a pool unit.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                lock (syncObject)
                {
                    return itemsInProcess.Any();
                }
            }
        }

        #endregion Properties

        #region Methods

        public IEnumerable<TProcessingItem> GetItems<TProcessingItem>()
            where TProcessingItem : IProcessingItem
        {
            // Returns a list copied under the lock, so callers can enumerate it while other
            // threads change the set.
            lock (syncObject)
            {
                return items.Select(x => x.ProcessingItem).OfType<TProcessingItem>().ToList();
            }
        }

        public void Init()
        {
            if (processingUnitPool != null)
            {
                throw new InvalidOperationException("Already initialized");
            }

            processingUnitPool = new ProcessingUnitPool();
            processingUnitPool.InitAllUnits();
        }

        public void AddItemToQueue(INotifiableProcessingItem processingItem, ProcessingServicePriority priority = ProcessingServicePriority.Normal)
        {
            // The worker is registered and announced before it is queued, so listeners see the
            // item before a thread can start it.
            var itemWorker = CreateAndAddProcessingItemWorker(processingItem);

            processingQueue.AddWorkItem(itemWorker, (int)priority);
        }

        /// <summary>
        /// Runs in two passes: every worker is registered, each with its own Added event, before
        /// any is queued.
        /// </summary>
        public void AddItemsToQueue(IEnumerable<INotifiableProcessingItem> processingItems, ProcessingServicePriority priority = ProcessingServicePriority.Normal)
        {
            var workers = new List<ProcessingItemWorker>();
            foreach (var item in processingItems)
            {
                var worker = CreateAndAddProcessingItemWorker(item);
                workers.Add(worker);
            }

            foreach (var worker in workers)
            {
                processingQueue.AddWorkItem(worker, (int)priority);
            }
        }

        /// <summary>
        /// The null check throws on the caller's thread. The removal itself runs later on the
        /// removal queue's thread.
        /// </summary>
        public void RemoveItemFromQueueAsync(IProcessingItem processingItem)
        {
            if (processingItem == null)
                throw new ArgumentNullException(nameof(processingItem));

            removeItemFromQueueBackgroundQueue.AddWorkItem(processingItem);
        }

        public void RemoveItemFromQueue(IProcessingItem processingItem)
        {
            RemoveItemsFromQueue(new[] { processingItem });
        }

        /// <summary>
        /// Matches workers whose ProcessingItem is in the given sequence, skipping workers that
        /// have none. Each matched worker is disposed by the using block. Only workers this call
        /// actually took out of the set are cancelled, unregistered and reported. The Removed event
        /// is raised outside the lock, even when nothing matched.
        /// </summary>
        public void RemoveItemsFromQueue(IEnumerable<IProcessingItem> processingItems)
        {
            if (processingItems == null)
                throw new ArgumentNullException(nameof(processingItems));

            var removedItems = new List<IProcessingItem>();
            lock (syncObject)
            {
                var workerItems = items.Where(x => x.ProcessingItem != null && processingItems.Contains(x.ProcessingItem)).ToList();

                foreach (var item in workerItems)
                {
                    using (item)
                    {
                        if (items.Remove(item))
                        {
                            // The null-conditional skips the queue cancel when InitService has not
                            // created the queue yet.
                            processingQueue?.Cancel(item);

                            item.Cancel();
                            item.ProcessingItem.Unregister();
                            removedItems.Add(item.ProcessingItem);
                        }
                    }
                }
            }

            OnProcessingListChanged(ListChangedAction.Removed, removedItems);
        }

        /// <summary>
        /// Runs an item at once on the calling thread and bypasses both the pool and the queue. It
        /// builds its own unit on a port chosen from the current process id and stops that unit in
        /// the finally block. The worker is never added to items, so GetItems and the batch check
        /// do not see it. Returns false when the unit fails to start or processing throws.
        /// </summary>
        public bool ProcessItem(INotifiableProcessingItem processingItem)
        {
            var processingPort = ProcessingUnitPool.GetAvailablePort((ushort)Process.GetCurrentProcess().Id);
            var unit = new ProcessingUnit(processingPort, ProcessingUnitPool.GetDopCorInitOptions());
            if (unit.Start())
            {
                ProcessingItemWorker itemToProcess = null;
                try
                {
                    itemToProcess = new ProcessingItemWorker(processingItem);
                    itemToProcess.SetAwaitingStatus();
                    Log.Helper.Processing().Info($"Starting processing: {itemToProcess.ProcessingItem.ProcessingSource.Name}");

                    var processResult = itemToProcess.Process(unit, this);
                    Log.Helper.Processing().Info($"Finished processing: {itemToProcess.ProcessingItem.ProcessingSource.Name}");
                    return processResult;
                }
                catch (Exception e)
                {
                    if (itemToProcess != null)
                    {
                        // Puts the worker into error status without passing the exception, then
                        // unregisters the item.
                        itemToProcess.SetErrorStatus(null);
                        itemToProcess.ProcessingItem.Unregister();
                    }
                    Log.Helper.Processing().Error(e, "Error in ProcessingService.ProcessItem");
                    return false;
                }
                finally
                {
                    itemToProcess?.Dispose();
                    unit.Stop();
                }
            }

            Log.Helper.Processing().Error("Unable to start ProcessingUnit in ProcessItem()");
            return false;
        }

        public void Clear()
        {
            // Under one lock, cancels the queued work, removes every registered item, and rebuilds
            // the units. The Cleared event follows the Removed event. Setting Stopped makes later
            // queue callbacks skip their items until InitService sets Started again.
            lock (syncObject)
            {
                processingQueue.CancelAll();

                RemoveItemsFromQueue(items.Select(p => p.ProcessingItem));

                processingUnitPool.DestroyAllUnits();
                processingUnitPool.InitAllUnits();
            }

            OnProcessingListChanged(ListChangedAction.Cleared, Enumerable.Empty<IProcessingItem>());

            Status = ProcessingServiceStatus.Stopped;
        }

        internal bool TryGetCorrectionSettingValue(IDopItem dopItem, string key, out object value)
        {
            if (dopItem == null)
                throw new ArgumentNullException(nameof(dopItem));

            value = null;

            // Reads the set without the lock and matches on the source name. When several match,
            // the last one in the set's enumeration order wins. With no match, it returns false
            // and value is null.
            var processingItem = items.LastOrDefault(x => x.ProcessingItem.ProcessingSource.Name == dopItem.Name);
            if (processingItem == null)
                return false;

            return processingItem.TryGetProcessingCorrectionSettingValue(key, out value);
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // Sets the field rather than the property, so StatusChanged is not raised while the
            // service shuts down.
            status = ProcessingServiceStatus.Stopped;

            processingQueue.CancelAll();
            removeItemFromQueueBackgroundQueue.CancelAll();
            processingUnitPool?.DestroyAllUnits();
        }

        public void InitService()
        {
            // Cancelled work items dispose their worker. An exception thrown by the queue marks
            // that worker as errored.
            processingQueue = new PrioritizedBackgroundQueue<ProcessingItemWorker>(ProcessItem, new ThreadPoolThreadProvider());
            processingQueue.WorkItemCancelled += (queue, item) =>
                {
                    item.Dispose();
                };
            processingQueue.WorkItemThrewException += (queue, item, e) =>
                {
                    item.SetErrorStatus(e);
                };

            removeItemFromQueueBackgroundQueue = new BackgroundQueue<IProcessingItem>(RemoveItemFromQueueWorker, new StandardThreadProvider(ThreadPriority.Normal, 200));

            Status = ProcessingServiceStatus.Started;
        }

        #endregion Methods

        #region Event Handling Methods

        /// <summary>
        /// Runs on a queue thread for each dequeued worker. It does nothing if the work item or
        /// worker is cancelled or the service is not Started.
        /// </summary>
        private void ProcessItem(IWorkItem<ProcessingItemWorker> workItem)
        {
            try
            {
                Log.Helper.Processing().Info("Processing thread started");
                var itemToProcess = workItem.Item;

                var cancellationToken = new CancellationTokenSource();

                if (!workItem.IsCancelled && Status == ProcessingServiceStatus.Started && itemToProcess.Status != ProcessingItemStatus.Cancelled)
                {
                    // Cancelling the work item while GetUnit waits cancels the token, so the wait
                    // can end early.
                    Action<IWorkItem<ProcessingItemWorker>> onWorkItemCancelled = (workitem) =>
                        {
                            cancellationToken.Cancel();
                        };

                    workItem.Cancelled += onWorkItemCancelled;

                    try
                    {
                        // A null unit means no unit was obtained, so the item is left unprocessed.
                        var unit = processingUnitPool.GetUnit(itemToProcess.ProcessingItem, cancellationToken.Token);
                        if (unit == null) // No unit available, skip item processing.
                            return;

                        // Cancellation is checked again under the lock because
                        // RemoveItemsFromQueue cancels workers under the same lock after the first
                        // check. The status handler is subscribed before the pair is recorded, so
                        // ItemStatusChanged can find the pair. A cancelled worker's unit goes back
                        // to the pool without kill.
                        lock (syncObject)
                        {
                            if (itemToProcess.Status != ProcessingItemStatus.Cancelled)
                            {
                                itemToProcess.WorkerStatusChanged += ItemStatusChanged;
                                itemsInProcess.Add(Tuple.Create(itemToProcess, unit));
                            }
                            else
                            {
                                processingUnitPool.ReleaseUnit(unit, false, null);
                                return;
                            }
                        }

                        // Processing moves to the thread pool so the queue thread returns at once.
                        // Failures are logged and turned into error status, and the worker is
                        // always disposed.
                        ThreadPool.QueueUserWorkItem(_ =>
                            {
                                try
                                {
                                    itemToProcess.Process(unit, this);
                                }
                                catch (Exception ex)
                                {
                                    Log.Helper.Processing().Error(ex, "ProcessItem worker failed");
                                    try
                                    {
                                        itemToProcess.SetErrorStatus(ex);
                                    }
                                    catch (Exception statusEx)
                                    {
                                        Log.Helper.Processing().Error(statusEx, "SetErrorStatus failed");
                                    }
                                }
                                finally
                                {
                                    itemToProcess.Dispose();
                                }
                            });
                    }
                    finally
                    {
                        // Detached after the hand-off, so a later cancel of the work item no
                        // longer touches the token.
                        workItem.Cancelled -= onWorkItemCancelled;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Helper.Processing().Error(e, "ProcessItem failed");
            }
        }

        /// <summary>
        /// Adds the worker under the lock but raises Added outside it, then marks the worker as
        /// awaiting.
        /// </summary>
        private ProcessingItemWorker CreateAndAddProcessingItemWorker(INotifiableProcessingItem processingItem)
        {
            var worker = new ProcessingItemWorker(processingItem);
            lock (syncObject)
            {
                items.Add(worker);
            }

            OnProcessingListChanged(ListChangedAction.Added, new[] { worker.ProcessingItem });
            worker.SetAwaitingStatus();

            return worker;
        }

        /// <summary>
        /// On Processed, Error or Cancelled, the handler detaches and returns the worker's unit to
        /// the pool, killing the unit process when NeedsKillDopCor says so. The batch check runs on
        /// every status change. For example, with three items where two are Processed and one is in
        /// Error, none is awaiting or in process, so BatchProcessed fires. One item still queued as
        /// Awaiting holds it back.
        /// </summary>
        private void ItemStatusChanged(ProcessingItemWorker item, ProcessingItemStatus itemStatus)
        {
            if (itemStatus == ProcessingItemStatus.Processed || itemStatus == ProcessingItemStatus.Error || itemStatus == ProcessingItemStatus.Cancelled)
            {
                item.WorkerStatusChanged -= ItemStatusChanged;

                lock (syncObject)
                {
                    var tuple = itemsInProcess.FirstOrDefault(t => t.Item1 == item);
                    if (tuple != null)
                    {
                        var killDopCor = NeedsKillDopCor(item, itemStatus);
                        processingUnitPool.ReleaseUnit(tuple.Item2, killDopCor, tuple.Item1.ProcessingItem);
                        itemsInProcess.Remove(tuple);
                    }
                    else
                    {
                        Log.Helper.Processing().Error("should not be null");
                    }
                }
            }

            try
            {
                var isBatchCompleted = false;
                lock (syncObject)
                {
                    if (!items.Any(i => i.Status == ProcessingItemStatus.Awaiting || i.Status == ProcessingItemStatus.InProcess))
                    {
                        isBatchCompleted = true;
                    }
                }

                if (isBatchCompleted)
                {
                    OnBatchProcessed();
                }
            }
            catch (Exception e)
            {
                Log.Helper.Processing().Error(e, "ItemStatusChanged failed");
            }
        }

        private bool NeedsKillDopCor(ProcessingItemWorker item, ProcessingItemStatus itemStatus)
        {
            // True only for Error or Cancelled with at least one EngineException among the
            // worker's errors. For example, Error with only other exception types gives false, and
            // Processed always gives false.
            return (itemStatus == ProcessingItemStatus.Error || itemStatus == ProcessingItemStatus.Cancelled)
                && item.Errors.OfType<EngineException>().Any();
        }

        #endregion Event Handling Methods

        private void RaiseStatusChanged(ProcessingServiceStatus processingStatus)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate.
            var handler = StatusChanged;
            if (handler != null)
            {
                handler(this, processingStatus);
            }
        }

        private void OnBatchProcessed()
        {
            var handler = BatchProcessed;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnProcessingListChanged(ListChangedAction action, IEnumerable<IProcessingItem> processingItems)
        {
            // Listeners get the action and the affected items; Cleared sends an empty sequence.
            var handler = ProcessingListChanged;
            if (handler != null)
            {
                handler(action, processingItems);
            }
        }

        /// <summary>
        /// Runs on the removal queue's thread and goes through the same locked removal path as the
        /// synchronous call.
        /// </summary>
        private void RemoveItemFromQueueWorker(IWorkItem<IProcessingItem> workItem)
        {
            this.RemoveItemFromQueue(workItem.Item);
        }
    }
}
