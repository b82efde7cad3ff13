/*
 * Runs added values on background workers, taking them in the order they were added from a
 * blocking collection. AddWorkItem registers the value with the base class, queues it and counts a
 * job, which lets the thread controller start a worker up to the configured maximum. Each worker
 * loops in ProcessQueue, handing items to the base ProcessItem, and returns when no item arrives
 * within the idle timeout or the queue is disposed.
 */
using System;
using System.Collections.Concurrent;

using PelveNex.Logger.Extension;

namespace PelveNex.Threading
{
    public class BackgroundQueue<TItem> : BackgroundQueueBase<TItem>
    {
        private readonly BlockingCollection<IWorkItem<TItem>> blockingCollection;

        /// <summary>
        /// maxConcurrentThread must be above zero or the base constructor throws.
        /// </summary>
        public BackgroundQueue(Action<IWorkItem<TItem>> action, IThreadProvider threadProvider, uint maxConcurrentThread, bool shouldIncrementRequestCount = true) : base(action, threadProvider, maxConcurrentThread, shouldIncrementRequestCount)
        {
            blockingCollection = new BlockingCollection<IWorkItem<TItem>>();
        }

        /// <summary>
        /// One worker on the thread pool, so items run one at a time in the order they were added.
        /// </summary>
        public BackgroundQueue(Action<IWorkItem<TItem>> action) : this(action, new ThreadPoolThreadProvider())
        {
        }

        public BackgroundQueue(Action<IWorkItem<TItem>> action, IThreadProvider threadProvider) : this(action, threadProvider, 1)
        {
        }

        protected override void ProcessQueue()
        {
            try
            {
                IWorkItem<TItem> item;

                // TryTake waits up to IdleTimout milliseconds (for example 200) for an item; false
                // means the queue stayed empty that long, so the loop ends and the controller
                // releases this worker, starting a new one when another job is counted.
                while (blockingCollection.TryTake(out item, (int)threadProvider.IdleTimout, cancellationTokenSource.Token))
                {
                    ProcessItem(item);
                }
            }
            catch (OperationCanceledException)
            {
                //do not use a sleep/timer loop to check cancellationTokenSource, instead invoke a Wait() and interrupt it with a cancellation token
                //https://msdn.microsoft.com/en-us/library/hh873178(v=vs.110).aspx
            }
        }

        public override void AddWorkItem(TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (isDisposed)
            {
                Log.Helper.Threading().Info("Unable to add WorkItem. Queue is disposed");
                return;
            }

            using (lockHelper.WriteLock())
            {
                IWorkItem<TItem> workItem;

                // True only for a value with no live work item, either new or previously
                // cancelled; re-adding a pending value queues nothing.
                if (AddOrRetrieveWorkItem(item, out workItem))
                {
                    RaiseWorkItemAdded(workItem.Item);

                    // Queued before the job is counted, because counting it may start a worker
                    // that takes from the collection at once.
                    blockingCollection.Add(workItem);

                    threadController.IncrementJobsInProcessOrAwaiting();

                    // Marks the queue busy so WaitForCompletion blocks until ProcessItem brings
                    // the job count back to zero.
                    resetEvent.Reset();
                }
            }
        }

        /// <summary>
        /// Called from InternalRemoveWorkItem after each processed item.
        /// </summary>
        public override void RemoveWorkItem(IWorkItem<TItem> item)
        {
            if (isDisposed)
            {
                Log.Helper.Threading().Info("Unable to remove WorkItem. Queue is disposed");
                return;
            }
        }
    }
}
