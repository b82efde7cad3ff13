/*
 * Processes added values by priority, smaller numbers first, with a prioritized set as the buffer
 * and a semaphore counting entries available to take. AddWorkItem registers the value with the
 * base class and either queues it as a new job or, for a value already pending, lets the set lower
 * its priority. Workers wait on the semaphore in ProcessQueue, take the lowest entry and pass it
 * to ProcessItem; afterwards RemoveWorkItem clears the set's in-process mark so the value can be
 * queued again.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using PelveNex.Logger.Extension;

namespace PelveNex.Threading
{
    public class PrioritizedBackgroundQueue<TItem> : BackgroundQueueBase<TItem>, IPrioritizedBackgroundQueue<TItem>
    {
        #region IPrioritizedBackgroundQueue

        public PrioritizedBackgroundQueue(Action<IWorkItem<TItem>> processingAction, IThreadProvider threadProvider, uint maxConcurrentThreads, bool shouldIncrementRequestCount = true)
            : base(processingAction, threadProvider, maxConcurrentThreads, shouldIncrementRequestCount)
        {
            innerCollection = new SimplePrioritizedSet<IWorkItem<TItem>>();
            // Starts with no permits; each release stands for an entry a worker may take.
            semaphore = new SemaphoreSlim(0);
        }

        /// <summary>
        /// One worker, so items run one at a time in priority order.
        /// </summary>
        public PrioritizedBackgroundQueue(Action<IWorkItem<TItem>> processingAction, IThreadProvider threadProvider)
            : this(processingAction, threadProvider, 1)
        {
        }

        #endregion

        #region Private Members

        private readonly SimplePrioritizedSet<IWorkItem<TItem>> innerCollection;
        private readonly SemaphoreSlim semaphore;

        #endregion

        #region Overriden Members

        protected override void ProcessQueue()
        {
            try
            {
                while (!cancellationTokenSource.IsCancellationRequested)
                {
                    // False after IdleTimout milliseconds without a permit, ending the loop so the
                    // controller can release this worker.
                    if (!semaphore.Wait((int)threadProvider.IdleTimout, cancellationTokenSource.Token))
                    {
                        break;
                    }

                    KeyValuePair<int, IWorkItem<TItem>> item;
                    // A permit can outlast its entry: adding X at 5 and then X at 2 releases two
                    // permits for one entry, so the second take finds nothing and the loop simply
                    // waits again.
                    if (innerCollection.TryTake(out item))
                    {
                        ProcessItem(item.Value);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                //do not use a sleep/timer loop to check cancellationTokenSource, instead invoke a Wait and interrupt it with a cancellation token
                //https://msdn.microsoft.com/en-us/library/hh873178(v=vs.110).aspx
            }
        }

        #endregion

        #region IBackgroundQueue Members

        public override void AddWorkItem(TItem item)
        {
            // Priority 0 when none is given.
            AddWorkItem(item, 0);
        }

        #endregion

        #region IPrioritizedBackgroundQueue Members

        public void AddWorkItem(TItem item, int priority)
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

                if (AddOrRetrieveWorkItem(item, out workItem))
                {
                    RaiseWorkItemAdded(workItem.Item);

                    innerCollection.TryAdd(new KeyValuePair<int, IWorkItem<TItem>>(priority, workItem));

                    threadController.IncrementJobsInProcessOrAwaiting();

                    resetEvent.Reset();
                    semaphore.Release(1);
                }
                else
                {
                    // For a value already pending, a smaller priority replaces its entry; a value
                    // a worker has already taken is refused, so no permit is released.
                    if (innerCollection.TryAdd(new KeyValuePair<int, IWorkItem<TItem>>(priority, workItem)))
                    {
                        //release "slot" only if innerCollection has changed, if no slot changed => no idle thread will be activated
                        semaphore.Release(1);
                    }
                }
            }
        }

        public override void RemoveWorkItem(IWorkItem<TItem> item)
        {
            if (isDisposed)
            {
                Log.Helper.Threading().Info("Unable to remove WorkItem. Queue is disposed");
                return;
            }

            // Clears the in-process mark set when a worker took the value, so a later add can
            // queue it again.
            innerCollection.TryRemove(item);
        }

        #endregion
    }
}
