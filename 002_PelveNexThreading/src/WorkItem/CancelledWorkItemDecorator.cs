/*
 * Stands in for a value re-added after its work item was cancelled, pairing that old item with a
 * fresh one. Item, flags, counts, token and lifecycle calls forward to the new item, so the
 * re-added run is counted and cancelled on its own. Only WaitForCancellation reaches the old item,
 * letting ProcessItem hold the new run until a cancelled run that had already started has
 * completed.
 */
using System;
using System.Threading;

namespace PelveNex.Threading.WorkItem
{
    internal class CancelledWorkItemDecorator<TItem> : IWorkItem<TItem>, IInternalWorkItem, IDisposable
    {
        /// <summary>
        /// The earlier, already cancelled work item for the same value.
        /// </summary>
        private readonly IWorkItem<TItem> cancelledItem;
        private readonly IWorkItem<TItem> newItem;

        public CancelledWorkItemDecorator(IWorkItem<TItem> cancelledItem, IWorkItem<TItem> newItem)
        {
            if (cancelledItem == null)
            {
                throw new ArgumentNullException("cancelledItem");
            }

            if (newItem == null)
            {
                throw new ArgumentNullException("newItem");
            }

            this.cancelledItem = cancelledItem;
            this.newItem = newItem;
        }

        public event Action<IWorkItem<TItem>> Cancelled;

        public TItem Item
        {
            get
            {
                return newItem.Item;
            }
        }

        public bool IsCancelled
        {
            get
            {
                return newItem.IsCancelled;
            }
        }

        public int RequestCount
        {
            get
            {
                return ((IInternalWorkItem)newItem).RequestCount;
            }
        }

        public CancellationToken CancellationToken
        {
            get
            {
                return newItem.CancellationToken;
            }
        }

        public void Dispose()
        {
            (newItem as IDisposable)?.Dispose();
        }

        public void AddRequest()
        {
            ((IInternalWorkItem)newItem).AddRequest();
        }

        public int RemoveRequest()
        {
            return ((IInternalWorkItem)newItem).RemoveRequest();
        }

        public void Cancel()
        {
            ((IInternalWorkItem)newItem).Cancel();
        }

        public void SetStarted()
        {
            ((IInternalWorkItem)newItem).SetStarted();
        }

        public void SetCompleted()
        {
            ((IInternalWorkItem)newItem).SetCompleted();
        }

        public void WaitForCompletion()
        {
            ((IInternalWorkItem)newItem).WaitForCompletion();
        }

        /// <summary>
        /// Returns at once unless the old item was started and cancelled; then it waits for that
        /// run's SetCompleted.
        /// </summary>
        public void WaitForCancellation()
        {
            ((IInternalWorkItem)cancelledItem).WaitForCompletion();
        }
    }
}
