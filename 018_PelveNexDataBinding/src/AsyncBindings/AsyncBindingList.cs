/*
 * A sortable binding list that loads, refreshes and announces its not-yet-loaded items on worker
 * threads. AddItem and Refresh put actions on an item queue. List-change notifications go on an
 * event queue instead of firing directly. UpdateBindingInJobs then puts the list at the front of
 * every BindingLoadingJob for its affinity name, starting jobs when none are running. A job drains
 * events before items and calls back through IAsyncBindingList to insert, remove or re-announce an
 * item and to replay a notification. Filters decide which loaded items are inserted, and insertion
 * keeps order unless AddItemsSorted is off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Wintellect.PowerCollections;
using PelveNex.DataBinding.Base;
using PelveNex.DataBinding.Bindings;

namespace PelveNex.DataBinding.AsyncBindings
{
    [DebuggerDisplay("Affinity: {_affinityName} ({_affinityThreadsCount} threads) / State: {_bindingState} / Loaded items: {Count} / Async items: {_asyncItems.Count} / Async events: {_asyncEvents.Count} / Loading items: {_asyncLoadingItems.Count}")]
    public class AsyncBindingList<TItem> : SortableBindingList<TItem>, IDisposable, IAsyncBindingList where TItem : class, IBindingItem<TItem>
    {
        IAsyncBindingThreading _asyncBindingThreading;
        string _affinityName;
        ushort _affinityThreadsCount;
        volatile bool _isDisposed;
        readonly object _isDisposedLock = new object();

        public AsyncBindingList(string affinityName, ushort affinityThreadsCount)
        {
            _affinityThreadsCount = affinityThreadsCount;
            _affinityName = affinityName;
        }

        public AsyncBindingList()
            : this("AsyncBindingList", 1)
        {
        }

        //--- Async binding list threads

        protected IAsyncBindingThreading AsyncBindingThreading
        {
            get
            {
                // Created on first use, and lists built with the same affinity name then share one
                // static job list. Every enqueue reaches this through UpdateBindingInJobs, so the
                // field is set by the time DisposeInternal runs.
                if (_asyncBindingThreading == null) {
                    _asyncBindingThreading = new AsyncBindingThreadPoolThreading(_affinityName);
                }
                return _asyncBindingThreading;
            }
        }

        public string AffinityName
        {
            get
            {
                return _affinityName;
            }
        }

        public ushort AffinityThreadsCount
        {
            get
            {
                return _affinityThreadsCount;
            }
        }

        //--- Async binding list life cycle

        public virtual void Dispose()
        {
            // Drops the subscribers of these four events and calls ResetAllEvents. ClearItems then
            // disposes queued, in-flight and loaded items, and only after that is the disposed
            // flag set.
            BindingStateChanged = null;
            ItemAdded = null;
            ItemLoaded = null;
            ItemRefreshed = null;

            ResetAllEvents();
            // Cleared outside the disposed lock: a job inserting an item holds the list lock and
            // then needs the disposed lock to queue its change notice.
            ClearItems();
            // The final event is queued before the flag is set, under the lock that
            // UpdateBindingInJobs checks, so this enqueue still reaches a job while any later
            // UpdateBindingInJobs call returns at once. Monitor locks are reentrant, so the nested
            // check does not block.
            lock (_isDisposedLock) {
                EnqueueAsyncEvent(DisposeInternal, null);
                _isDisposed = true;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return _isDisposed;
            }
        }

        /// <summary>
        /// Dispose queues this as an event, so a job thread hands it to the base list-change
        /// dispatch only after the events queued ahead of it. It releases this list's share of the
        /// affinity's jobs.
        /// </summary>
        private void DisposeInternal(object data)
        {
            _asyncBindingThreading.Dispose();
        }

        //--- Async binding list queues

        readonly SafeList<IAsyncBindingItem> _asyncLoadingItems = new SafeList<IAsyncBindingItem>();
        /// <summary>
        /// Work shared with the jobs: callbacks to replay, pending load or refresh actions, and
        /// items a job has dequeued but not finished. Both sides lock each Queue on itself, and a
        /// job drops the list only once all three are empty.
        /// </summary>
        readonly Queue<IAsyncBindingEvent> _asyncEvents = new Queue<IAsyncBindingEvent>();
        readonly Queue<KeyValuePair<AsyncBindingAction, IAsyncBindingItem>> _asyncItems = new Queue<KeyValuePair<AsyncBindingAction, IAsyncBindingItem>>();

        SafeList<IAsyncBindingItem> IAsyncBindingList.AsyncLoadingItems
        {
            get
            {
                return _asyncLoadingItems;
            }
        }

        Queue<IAsyncBindingEvent> IAsyncBindingList.AsyncEvents
        {
            get
            {
                return _asyncEvents;
            }
        }

        Queue<KeyValuePair<AsyncBindingAction, IAsyncBindingItem>> IAsyncBindingList.AsyncItems
        {
            get
            {
                return _asyncItems;
            }
        }

        //--- Async binding list filters

        BindingFilters<TItem> _filters = new BindingFilters<TItem>();

        public BindingFilters<TItem> Filters
        {
            get
            {
                return _filters;
            }
        }

        //--- Binding state and notification

        readonly object _bindingStateLock = new object();
        volatile eBindingState _bindingState = eBindingState.Idle;

        public eBindingState BindingState
        {
            get
            {
                return _bindingState;
            }
        }

        public delegate void BindingStateChangedEventHandler(AsyncBindingList<TItem> binding, eBindingState bindingState);

        public event BindingStateChangedEventHandler BindingStateChanged;

        /// <summary>
        /// Ignores a repeat of the current state, BeginLoading while already Loading, and
        /// EndLoading unless the state is Loading; an accepted EndLoading first calls
        /// RaiseListChangedBuffered. Each accepted state is reported under the lock, and the two
        /// passing states recurse on the reentrant lock. Example: from Idle, BeginLoading reports
        /// BeginLoading then Loading; from Loading, EndLoading reports EndLoading then Idle.
        /// </summary>
        void IAsyncBindingList.SetBindingState(eBindingState bindingState)
        {
            lock (_bindingStateLock) {
                if (_bindingState == bindingState) {
                    return;
                }
                if (_bindingState == eBindingState.Loading && bindingState == eBindingState.BeginLoading) {
                    return;
                }
                if (bindingState == eBindingState.EndLoading && _bindingState != eBindingState.Loading) {
                    return;
                }
                if (bindingState == eBindingState.EndLoading) {
                    RaiseListChangedBuffered();
                }

                _bindingState = bindingState;

                BindingStateChangedEventHandler bindingStateChanged = BindingStateChanged;
                if (bindingStateChanged != null) {
                    bindingStateChanged(this, _bindingState);
                }

                switch (_bindingState) {
                    case eBindingState.BeginLoading:
                        ((IAsyncBindingList)this).SetBindingState(eBindingState.Loading);
                        break;
                    case eBindingState.EndLoading:
                        ((IAsyncBindingList)this).SetBindingState(eBindingState.Idle);
                        break;
                }
            }
        }

        //--- Binding list async timer functions

        private void EnqueueAsyncEvent(SendOrPostCallback c, object state)
        {
            EnqueueAsyncEvent(c, state, false);
        }

        /// <summary>
        /// With changeBindingPriority, UpdateBindingInJobs moves this list to the front of each job
        /// even when it is already queued there; without it, the list is added only when absent and
        /// keeps its place.
        /// </summary>
        private void EnqueueAsyncEvent(SendOrPostCallback c, object state, bool changeBindingPriority)
        {
            lock (((IAsyncBindingList)this).AsyncEvents) {
                ((IAsyncBindingList)this).AsyncEvents.Enqueue(new AsyncBindingEvent(c, state));
            }
            UpdateBindingInJobs(changeBindingPriority);
        }

        /// <summary>
        /// Item actions always raise this list's priority, so the jobs turn to it next, ahead of
        /// other lists sharing the affinity.
        /// </summary>
        private void EnqueueAsyncItem(AsyncBindingAction action, IAsyncBindingItem item)
        {
            lock (((IAsyncBindingList)this).AsyncItems) {
                ((IAsyncBindingList)this).AsyncItems.Enqueue(new KeyValuePair<AsyncBindingAction, IAsyncBindingItem>(action, item));
            }
            UpdateBindingInJobs(true);
        }

        //--- Binding list events

        public delegate void ItemChangedEventHandler(TItem item);

        public event ItemChangedEventHandler ItemAdded;

        private void RaiseItemAdded(TItem item)
        {
            ItemChangedEventHandler itemAdded = ItemAdded;
            if (itemAdded != null)
            {
                itemAdded(item);
            }
        }

        public event ItemChangedEventHandler ItemLoaded;

        private void RaiseItemLoaded(TItem item)
        {
            ItemChangedEventHandler itemLoaded = ItemLoaded;
            if (itemLoaded != null)
            {
                itemLoaded(item);
            }
        }

        public event ItemChangedEventHandler ItemRefreshed;

        private void RaiseItemRefreshed(TItem item)
        {
            ItemChangedEventHandler itemRefreshed = ItemRefreshed;
            if (itemRefreshed != null)
            {
                itemRefreshed(item);
            }
        }

        public event ItemChangedEventHandler ItemDeleted;

        private void RaiseItemDeleted(TItem item)
        {
            ItemChangedEventHandler itemDeleted = ItemDeleted;
            if (itemDeleted != null)
            {
                itemDeleted(item);
            }
        }

        //--- Async binding list specific

        bool _addItemsSorted = true;
        public bool AddItemsSorted
        {
            get
            {
                return _addItemsSorted;
            }
            set
            {
                _addItemsSorted = value;
            }
        }

        protected override void ClearItems()
        {
            // Pending and in-flight items are disposed rather than loaded. Loaded items are then
            // unhooked from refresh and disposed, and base.ClearItems runs only when items remain.
            lock (((IAsyncBindingList)this).AsyncItems) {
                while (((IAsyncBindingList)this).AsyncItems.Count > 0) {
                    KeyValuePair<AsyncBindingAction, IAsyncBindingItem> asyncItem = ((IAsyncBindingList)this).AsyncItems.Dequeue();
                    asyncItem.Value.Dispose();
                }
            }
            using (((IAsyncBindingList)this).AsyncLoadingItems.SyncLock.ReadUpgradableLock()) {
                foreach (IAsyncBindingItem asyncItem in ((IAsyncBindingList)this).AsyncLoadingItems) {
                    asyncItem.Dispose();
                }
                ((IAsyncBindingList)this).AsyncLoadingItems.Clear();
            }
            using (SyncLock.ReadUpgradableLock()) {
                foreach (TItem item in this) {
                    item.BindingItemState.ItemRefresh -= BindingItemState_ItemRefresh;
                    item.Dispose();
                }
                if (Count > 0) {
                    base.ClearItems();
                }
            }
            ClearListChangedBuffered();
            // Prunes the event queue so that at most one event survives: the first
            // ListChangedPostBufferedEventHandler with no ListChangedPreBufferedEventHandler ahead
            // of it. Example: [Post A, Pre B, Post C] keeps A, and [Pre B, Post C] keeps nothing.
            lock (((IAsyncBindingList)this).AsyncEvents) {
                bool jump = false;
                IAsyncBindingEvent firstEvent = null;
                foreach (IAsyncBindingEvent e in ((IAsyncBindingList)this).AsyncEvents) {
                    if (e.state is ListChangedPreBufferedEventHandler) {
                        jump = true;
                    }
                    else if (e.state is ListChangedPostBufferedEventHandler && !jump) {
                        firstEvent = e;
                        break;
                    }
                }
                ((IAsyncBindingList)this).AsyncEvents.Clear();
                if (firstEvent != null) {
                    ((IAsyncBindingList)this).AsyncEvents.Enqueue(firstEvent);
                }
            }
            // Queued with priority, so a job announces the buffered change for the emptied list.
            EnqueueAsyncEvent(RaiseListChangedBuffered, null, true);
        }

        protected override void OnItemAdded(int index)
        {
            // AddItem returns -1 for an item deferred to the load queue or rejected by the
            // filters, so no add notice goes out for that placeholder index.
            if (index == -1) {
                return;
            }
            base.OnItemAdded(index);
        }

        /// <summary>
        /// Base notifications are queued instead of sent. A job thread replays them in queue order
        /// through OnListChangedInternalInvoke.
        /// </summary>
        protected override void OnListChangedInternal(SendOrPostCallback d, object state)
        {
            EnqueueAsyncEvent(d, state);
        }

        void RaiseListChangedBuffered(object data)
        {
            RaiseListChangedBuffered();
        }

        void IAsyncBindingList.OnListChangedInternalInvoke(SendOrPostCallback d, object state)
        {
            // Calls the base directly, because calling OnListChangedInternal here would queue the
            // event again instead of delivering it.
            base.OnListChangedInternal(d, state);
        }

        protected override int AddItem(TItem item)
        {
            // A loaded item is inserted now and its real index is returned. Otherwise the item
            // joins the Load queue and -1 is returned. After a job loads it, AddItem runs again on
            // the job thread, and the item is inserted only if IsLoaded is then true; otherwise it
            // is queued again.
            if (item.BindingItemState.IsLoaded) {
                RaiseItemLoaded(item);
                return InsertItem(this, item);
            }
            EnqueueAsyncItem(AsyncBindingAction.Load, item);
            return -1;
        }

        public int AddItemInvoke(TItem item)
        {
            // Appends through the base, skipping this class's load check, and then notifies with
            // the actual index.
            int Result = base.AddItem(item);
            base.OnItemAdded(Result);
            return Result;
        }

        private void RemoveItemFromBinding(TItem item)
        {
            // Unhooked first, so a refresh signal raised for the removed item no longer queues a
            // Refresh on this list.
            item.BindingItemState.ItemRefresh -= BindingItemState_ItemRefresh;
            Remove(item);
        }

        public void Refresh(TItem item)
        {
            EnqueueAsyncItem(AsyncBindingAction.Refresh, item);
        }

        void IAsyncBindingList.AddItemInBinding(IAsyncBindingItem item)
        {
            AddItem(item as TItem);
        }

        /// <summary>
        /// A job calls this when RefreshAsync returns false: the item leaves the list and
        /// ItemDeleted fires.
        /// </summary>
        void IAsyncBindingList.RemoveItemFromBinding(IAsyncBindingItem item)
        {
            RemoveItemFromBinding(item as TItem);
            RaiseItemDeleted(item as TItem);
        }

        void IAsyncBindingList.RaiseItemRefreshedInBinding(IAsyncBindingItem item)
        {
            RaiseItemRefreshed(item as TItem);
        }

        /// <summary>
        /// Makes sure jobs exist for the affinity, then places this list in every job's
        /// SharedBindings. When none are running, it starts _affinityThreadsCount jobs, each wired
        /// to these handlers. The loop repeats while the job list reads empty, for example when the
        /// started jobs have already finished. It stops once a job has taken the list, or at once
        /// if the list is disposed.
        /// </summary>
        void UpdateBindingInJobs(bool changeBindingPriority)
        {
            bool done = false;
            while (!done) {
                lock (_isDisposedLock) {
                    if (_isDisposed) {
                        return;
                    }
                }
                if (AsyncBindingThreading.Jobs.Count == 0) {
                    for (int i = 0; i < _affinityThreadsCount; ++i) {
                        BindingLoadingJob job = new BindingLoadingJob();
                        job.BindingItemLoaded += BindingItemLoaded;
                        job.BindingItemDeleted += BindingItemDeleted;
                        job.BindingItemRefreshed += BindingItemRefreshed;

                        AsyncBindingThreading.Submit(job);
                    }
                }
                foreach (BindingLoadingJob loadingJob in AsyncBindingThreading.Jobs) {
                    lock (loadingJob.SharedBindings) {
                        // Example: with SharedBindings [B, A], a priority call removes A and
                        // re-adds it at the front, giving [A, B]; without priority A stays behind
                        // B.
                        if (changeBindingPriority && loadingJob.SharedBindings.Count > 0 && loadingJob.SharedBindings.GetAtFront() != this) {
                            loadingJob.SharedBindings.Remove(this);
                        }
                        if (!loadingJob.SharedBindings.Contains(this)) {
                            loadingJob.SharedBindings.AddToFront(this);
                        }
                    }
                    done = true;
                }
            }
        }

        /// <summary>
        /// These handlers forward to whichever list the job passes in, not necessarily this one, so
        /// jobs started by one list serve every list of the same affinity.
        /// </summary>
        private void BindingItemLoaded(IAsyncBindingList binding, IAsyncBindingItem item)
        {
            binding.AddItemInBinding(item);
        }

        private void BindingItemDeleted(IAsyncBindingList binding, IAsyncBindingItem item)
        {
            binding.RemoveItemFromBinding(item);
        }

        private void BindingItemRefreshed(IAsyncBindingList binding, IAsyncBindingItem item)
        {
            binding.RaiseItemRefreshedInBinding(item);
        }

        private int InsertItem(AsyncBindingList<TItem> asyncBinding, TItem item)
        {
            // Only an item that is still displayable is filtered. One already marked hidden is
            // neither filtered again nor inserted, and -1 is returned.
            if (item.BindingItemState.Displayable) {
                Filters.FilterItem(item);
            }
            if (item.BindingItemState.Displayable) {
                using (asyncBinding.SyncLock.ReadUpgradableLock()) {
                    // An item disposed meanwhile, for example by ClearItems, is dropped. The
                    // refresh hook is attached before insertion, so refresh requests reach the
                    // list from then on.
                    if (!item.Disposed) {
                        int index = -1;
                        item.BindingItemState.ItemRefresh += BindingItemState_ItemRefresh;
                        if (_addItemsSorted) {
                            // Algorithms.BinarySearch sets index to the first equal item or to the
                            // insertion point, so Insert keeps the list ordered if it is already
                            // sorted by TItem's default comparison. Example: [a, c, d] with b
                            // gives index 1.
                            Algorithms.BinarySearch(asyncBinding, item, out index);
                            asyncBinding.Insert(index, item);
                        }
                        else {
                            index = asyncBinding.AddItemInvoke(item);
                        }
                        RaiseItemAdded(item);
                        return index;
                    }
                }
                return -1;
            }
            else {
                return -1;
            }
        }

        /// <summary>
        /// Turns the item's refresh signal into a queued Refresh action.
        /// </summary>
        private void BindingItemState_ItemRefresh(IAsyncBindingItem item)
        {
            Refresh(item as TItem);
        }
    }
}
