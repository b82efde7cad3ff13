/*
 * Tracks one queued value: how many adds still request it, whether it was cancelled, and whether a
 * started run has completed. The queue raises the request count on add and lowers it on Cancel;
 * reaching zero cancels the item, firing its token and Cancelled event. SetStarted and
 * SetCompleted bracket a run so that a later run of the same value can wait for a cancelled one to
 * finish.
 */
using System;
using System.Threading;

namespace PelveNex.Threading
{
    internal interface IInternalWorkItem
    {
        int RequestCount { get; }
        void AddRequest();
        int RemoveRequest();
        void Cancel();
        void SetStarted();
        void SetCompleted();
        void WaitForCompletion();
    }

    internal class WorkItem<TItem> : IWorkItem<TItem>, IInternalWorkItem, IDisposable
    {
        private readonly Lazy<ManualResetEventSlim> resetEvent;
        private int requestCount;
        private bool cancelled;
        private Action<IWorkItem<TItem>> itemCancelled;
        private readonly CancellationTokenSource tokenSource = new CancellationTokenSource();

        public event Action<IWorkItem<TItem>> Cancelled
        {
            add
            {
                itemCancelled += value;
            }

            remove
            {
                itemCancelled -= value; 
            }
        }

        public TItem Item { get; private set; }

        public int RequestCount
        {
            get
            {
                return requestCount;
            }
        }

        public bool IsCancelled
        {
            get
            {
                return cancelled;
            }
            private set
            {
                // Cancellation is one-way: OR keeps true once set, and XOR is true only on the
                // false-to-true change, so the token and event fire once.
                var oldCancelled = cancelled;
                cancelled |= value;

                if (cancelled ^ oldCancelled)
                {
                    tokenSource.Cancel();

                    OnItemCancelled();
                }
            }
        }

        public CancellationToken CancellationToken
        {
            get
            {
                return tokenSource.Token;
            }
        }

        public WorkItem(TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            Item = item;

            requestCount = 0;

            // Created on the first SetStarted or SetCompleted, so items that never run allocate no
            // event.
            resetEvent = new Lazy<ManualResetEventSlim>(() => new ManualResetEventSlim());
        }
        
        public void SetStarted()
        {
            resetEvent.Value.Reset();
        }

        public void SetCompleted()
        {
            resetEvent.Value.Set();
        }

        public void WaitForCompletion()
        {
            // Blocks only for an item that was started and then cancelled, until SetCompleted; an
            // item never started returns at once.
            if (resetEvent.IsValueCreated && IsCancelled)
            {
                resetEvent.Value.Wait();
            }
        }

        public override string ToString()
        {
            return Item.ToString();
        }

        public void AddRequest()
        {
            Interlocked.Increment(ref requestCount);
        }

        public int RemoveRequest()
        {
            // A count of 2 drops to 1 with no effect; the next call drops it to 0 and cancels the
            // item.
            var newValue = Interlocked.Decrement(ref requestCount);

            if (newValue == 0)
            {
                Cancel();
            }

            return newValue;
        }

        public void Cancel()
        {
            IsCancelled = true;
            requestCount = 0;
        }

        private void OnItemCancelled()
        {
            var handler = itemCancelled;

            if (handler != null)
            {
                handler(this);
            }
        }

        public void Dispose()
        { }
    }
}
