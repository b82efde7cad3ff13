/*
 * Holds the machinery shared by the background queues: a dictionary mapping each value to its live
 * work item, request counting and cancellation, job counters kept by a ThreadController, and the
 * event and wait plumbing. A subclass's AddWorkItem registers a value through
 * AddOrRetrieveWorkItem under the write lock and counts a job, which can start a worker running
 * that subclass's ProcessQueue. ProcessQueue passes each taken item to ProcessItem, which runs the
 * processing action, raises events, removes the item and uncounts the job; reaching zero sets the
 * reset event, releasing WaitForCompletion and Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

using PelveNex.Logger.Extension;
using PelveNex.DataBinding.Helpers.Lock;
using PelveNex.Threading.WorkItem;

namespace PelveNex.Threading
{
    public abstract partial class BackgroundQueueBase<TItem> : IBackgroundQueue<TItem>
    {
        #region IBackgroundQueue

        public event Action<object, TItem> WorkItemCancelled;
        public event Action<object, TItem> WorkItemAdded;
        public event Action<object, TItem> WorkItemStarted;
        public event Action<object, TItem> WorkItemFinished;
        public event Action<object, TItem, Exception> WorkItemThrewException;
        public event Action<object> QueueEmptied;

        /// <summary>
        /// Withdraws one request; the item is cancelled and WorkItemCancelled raised only when the
        /// request count reaches exactly zero, so with shouldIncrementRequestCount each earlier add
        /// needs its own Cancel. Unknown values are ignored. A queued cancelled item is later
        /// skipped by ProcessItem, while a running one only sees its CancellationToken fire.
        /// </summary>
        public void Cancel(TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            using (lockHelper.ReadLock())
            {
                var workItem = GetWorkItem(item);

                if (workItem != null)
                {
                    var removeResult = ((IInternalWorkItem)workItem).RemoveRequest();

                    if (removeResult == 0)
                    {
                        RaiseWorkItemCancelled(workItem.Item);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels every registered item whatever its request count. Entries stay in the dictionary
        /// and the buffer, and ProcessItem later drains them without running the action, which lets
        /// the job count fall to zero.
        /// </summary>
        public void CancelAll()
        {
            using (lockHelper.ReadLock())
            {
                foreach (var workItem in items.Values)
                {
                    ((IInternalWorkItem)workItem).Cancel();

                    RaiseWorkItemCancelled(workItem.Item);

                    (workItem as IDisposable)?.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns at once if nothing was ever queued, since the reset event starts signalled.
        /// </summary>
        public void WaitForCompletion()
        {
            resetEvent.Wait();
        }

        public bool WaitForCompletion(int millisecondsTimeout)
        {
            return resetEvent.Wait(millisecondsTimeout);
        }

        public int JobsInProcess
        {
            get
            {
                return threadController.JobsInProcess;
            }
        }

        public int JobsInProcessOrAwaiting
        {
            get
            {
                return threadController.JobsInProcessOrAwaiting;
            }
        }

        public uint MaxConcurrentThreads
        {
            get
            {
                return threadController.MaxConcurrentThreads;
            }
        }

        private string queueName;
        public string QueueName
        {
            get
            {
                return queueName;
            }
            set
            {
                // Null or empty names are ignored, keeping the previous name, which starts as the
                // queue id as text.
                if (!String.IsNullOrEmpty(value))
                {
                    queueName = value;
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Order matters: the flag first so later adds are refused, then every item is cancelled
        /// and drained by the wait, and the token last to wake workers still blocked in their take
        /// or wait, so they return without sitting out the idle timeout.
        /// </summary>
        public void Dispose()
        {
            isDisposed = true;
            //cancel queue
            CancelAll();
            //wait for completion
            WaitForCompletion();
            //cancel token
            cancellationTokenSource.Cancel();
        }

        #endregion

        #region Private Members

        private static int globalQueueId;
        /// <summary>
        /// Shared by every worker loop and cancelled only by Dispose.
        /// </summary>
        protected readonly CancellationTokenSource cancellationTokenSource;
        protected readonly ManualResetEventSlim resetEvent;
        /// <summary>
        /// One live work item per distinct value by TItem's default equality.
        /// </summary>
        protected readonly ConcurrentDictionary<TItem, IWorkItem<TItem>> items;
        protected readonly ILockHelper lockHelper;
        protected readonly IThreadProvider threadProvider;
        protected readonly IThreadController threadController;
        protected readonly Action<IWorkItem<TItem>> processingAction;
        /// <summary>
        /// When false, a value's request count stays at one, so a single Cancel cancels it however
        /// often it was added.
        /// </summary>
        protected readonly bool shouldIncrementRequestCount;
        protected volatile bool isDisposed;

        #endregion

        #region Abstract Methods

        protected abstract void ProcessQueue();

        public abstract void AddWorkItem(TItem item);

        public abstract void RemoveWorkItem(IWorkItem<TItem> item);

        #endregion

        #region Protected Members

        protected BackgroundQueueBase(Action<IWorkItem<TItem>> processingAction, IThreadProvider threadProvider, uint maxConcurrentThreads, bool shouldIncrementRequestCount)
        {
            if (processingAction == null)
            {
                throw new ArgumentNullException("processingAction");
            }

            if (threadProvider == null)
            {
                throw new ArgumentNullException("threadProvider");
            }

            if (maxConcurrentThreads == 0)
            {
                throw new ArgumentOutOfRangeException("maxConcurrentThreads");
            }

            this.processingAction = processingAction;
            this.threadProvider = threadProvider;
            this.shouldIncrementRequestCount = shouldIncrementRequestCount;

            cancellationTokenSource = new CancellationTokenSource();
            // ProcessQueue becomes the worker body, but the controller starts no thread here, only
            // when a job is counted, so ProcessQueue never runs before the subclass constructor
            // has built its buffer.
            threadController = new ThreadController(threadProvider, ProcessQueue, maxConcurrentThreads);

            resetEvent = new ManualResetEventSlim(true);
            items = new ConcurrentDictionary<TItem, IWorkItem<TItem>>();

            lockHelper = new ReaderWriterLockSlimHelper();

            QueueId = GetQueueId();
            queueName = GetDefaultQueueName();
        }

        /// <summary>
        /// Returns true when a fresh work item was stored, meaning the caller must queue it. With
        /// shouldIncrementRequestCount true: the first add of X stores an item with count 1 and
        /// returns true; a second add raises the count to 2 and returns false; once X is cancelled,
        /// a third add wraps the old item and a new one in a decorator, count 1, and returns true.
        /// </summary>
        protected bool AddOrRetrieveWorkItem(TItem item, out IWorkItem<TItem> workItem)
        {
            var workItemWasAdded = false;

            if (!items.TryGetValue(item, out workItem))
            {
                workItem = new WorkItem<TItem>(item);

                workItemWasAdded = true;

                items[item] = workItem;
            }
            else
            {
                if (workItem.IsCancelled)
                {
                    var oldWorkItem = workItem;

                    workItem = new CancelledWorkItemDecorator<TItem>(oldWorkItem, new WorkItem<TItem>(item));

                    workItemWasAdded = true;

                    items[item] = workItem;
                }
            }

            var internalWorkItem = (IInternalWorkItem)workItem;
            if (internalWorkItem.RequestCount == 0 || shouldIncrementRequestCount)
            {
                //AddRequest will anyway only add it to the "current" item => therefor internalWorkItem is "current" in this case
                internalWorkItem.AddRequest();
            }

            return workItemWasAdded;
        }

        protected IWorkItem<TItem> GetWorkItem(TItem item)
        {
            IWorkItem<TItem> workItem;

            using (lockHelper.ReadLock())
            {
                items.TryGetValue(item, out workItem);
            }

            return workItem;
        }

        protected void InternalRemoveWorkItem(IWorkItem<TItem> workItem)
        {
            using (lockHelper.WriteLock())
            {
                IWorkItem<TItem> storedWorkItem;
                // Removes the entry only if it still holds this very work item; after a re-add
                // following cancellation it holds the newer decorator, which must stay for that
                // run.
                if (items.TryGetValue(workItem.Item, out storedWorkItem))
                {
                    //only remove item if the workitem that was passed in is the same as the workitem (could have changed)
                    if (storedWorkItem == workItem)
                    {
                        //remove item
                        if (items.TryRemove(workItem.Item, out storedWorkItem))
                        {
                            //dispose
                            (storedWorkItem as IDisposable)?.Dispose();
                        }
                    }
                }

                // Subclass hook, called under the same write lock whether or not an entry was
                // removed.
                RemoveWorkItem(workItem);
            }
        }


        protected void ProcessItem(IWorkItem<TItem> workItem)
        {
            // Read once so the finally block undoes exactly what the try block did: a cancelled
            // item is neither counted in process nor started, yet it is still removed and its job
            // uncounted.
            bool workItemIsCancelled = workItem.IsCancelled;

            try
            {
                if (!workItemIsCancelled)
                {
                    threadController.IncrementJobsInProcess();

                    RaiseWorkItemStarted(workItem.Item);

                    // A decorator means an earlier run of the same value was cancelled; this holds
                    // the new run until that run, if it had started, has completed.
                    var cancelledWorkItem = workItem as CancelledWorkItemDecorator<TItem>;
                    if (cancelledWorkItem != null)
                    {
                        cancelledWorkItem.WaitForCancellation();
                    }

                    StartProcessing(workItem);
                }
            }
            catch (Exception exception)
            {
                // Reported through the event and not rethrown, so the worker loop carries on.
                RaiseWorkItemThrewException(workItem.Item, exception);
            }
            finally
            {
                if (!workItemIsCancelled)
                {
                    threadController.DecrementJobsInProcess();

                    // SetCompleted below releases a decorator waiting for this run in
                    // WaitForCancellation.
                    RaiseWorkItemFinished(workItem.Item);

                    ((IInternalWorkItem)workItem).SetCompleted();
                }

                InternalRemoveWorkItem(workItem);

                // Uncounted only after removal, so waiters resume once the item has left the
                // dictionary; zero or less marks the queue empty.
                var jobs = threadController.DecrementJobsInProcessOrAwaiting();

                if (jobs <= 0)
                {
                    RaiseQueueEmptied();

                    resetEvent.Set();
                }
            }
        }

        private void StartProcessing(IWorkItem<TItem> workItem)
        {
            //mark work item as started
            ((IInternalWorkItem)workItem).SetStarted();

            processingAction.Invoke(workItem);
        }

        #endregion

        #region Private Members

        private string GetDefaultQueueName()
        {
            return QueueId.ToString();
        }

        #endregion

        #region Event Raisers

        /// <summary>
        /// Each raiser copies the event to a local so an unsubscribe on another thread between the
        /// check and the call cannot leave it null. Handlers run on the calling thread: the
        /// caller's for Added and Cancelled, a worker's for the others.
        /// </summary>
        protected void RaiseWorkItemCancelled(TItem item)
        {
            var handler = WorkItemCancelled;

            if (handler != null)
            {
                handler(this, item);
            }
        }

        protected void RaiseWorkItemAdded(TItem item)
        {
            var handler = WorkItemAdded;

            if (handler != null)
            {
                handler(this, item);
            }
        }

        protected void RaiseWorkItemStarted(TItem item)
        {
            var handler = WorkItemStarted;

            if (handler != null)
            {
                handler(this, item);
            }
        }

        protected void RaiseWorkItemFinished(TItem item)
        {
            var handler = WorkItemFinished;

            if (handler != null)
            {
                handler(this, item);
            }
        }

        protected void RaiseWorkItemThrewException(TItem item, Exception e)
        {
            var handler = WorkItemThrewException;

            if (handler != null)
            {
                handler(this, item, e);
            }
        }

        protected void RaiseQueueEmptied()
        {
            var handler = QueueEmptied;

            if (handler != null)
            {
                handler(this);
            }
        }
        #endregion
    }
}
