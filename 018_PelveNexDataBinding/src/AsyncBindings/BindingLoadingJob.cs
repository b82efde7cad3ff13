/*
 * A long-running worker that serves a deque of binding lists, working only for the list at its
 * front. Each pass checks that list's queues and updates its binding state, then takes one queued
 * event or one item action, events first. Loads and refreshes run on the item, and the outcome is
 * reported through three events whose handlers call back into the list. After about five seconds
 * without work the job returns, and Process drops its handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Wintellect.PowerCollections;

namespace PelveNex.DataBinding.AsyncBindings
{
    public class BindingLoadingJob
    {
        /// <summary>
        /// The idle wait lasts KEEPALIVE_DELAY / KEEPALIVE_SLEEP = 100 sleeps of 50 ms before the
        /// job returns.
        /// </summary>
        const uint KEEPALIVE_DELAY = 5000; // 5 sec
        const uint KEEPALIVE_SLEEP = 50; // 50 ms

        internal delegate void ItemChangedEventHandler(IAsyncBindingList binding, IAsyncBindingItem item);

        internal event ItemChangedEventHandler BindingItemLoaded;

        internal event ItemChangedEventHandler BindingItemDeleted;

        internal event ItemChangedEventHandler BindingItemRefreshed;

        Deque<IAsyncBindingList> _sharedBindings = new Deque<IAsyncBindingList>();

        internal Deque<IAsyncBindingList> SharedBindings
        {
            get
            {
                return _sharedBindings;
            }
        }

        /// <summary>
        /// Judges the front list. Only events pending: true, with no state change. Everything
        /// empty: the list is removed, set to EndLoading, and false is returned. Items pending or
        /// in flight: BeginLoading, true. An empty deque gives false. The state is set outside the
        /// deque lock.
        /// </summary>
        private bool IsItemsToLoadInBindings
        {
            get
            {
                IAsyncBindingList binding = null;
                eBindingState bindingState = eBindingState.Undefined;
                Boolean result = false;
                lock (_sharedBindings) {
                    if (_sharedBindings.Count == 0) { }
                    else {
                        binding = _sharedBindings.GetAtFront();
                        if (binding.AsyncItems.Count == 0 && binding.AsyncLoadingItems.Count == 0 && binding.AsyncEvents.Count > 0) {
                            result = true;
                        }
                        else if (binding.AsyncItems.Count == 0 && binding.AsyncLoadingItems.Count == 0) {
                            _sharedBindings.Remove(binding);
                            bindingState = eBindingState.EndLoading;
                            result = false;
                        }
                        else {
                            bindingState = eBindingState.BeginLoading;
                            result = true;
                        }
                    }
                }
                if (bindingState != eBindingState.Undefined) {
                    binding.SetBindingState(bindingState);
                }
                return result;
            }
        }

        /// <summary>
        /// Takes one unit of work from the front list only, events before item actions, and returns
        /// false when that list has neither. The deque lock is held throughout, so
        /// UpdateBindingInJobs cannot reorder the lists during selection.
        /// </summary>
        private bool GetNextItem(out IAsyncBindingList outBinding, out AsyncBindingAction outAction, out IAsyncBindingBase outItem)
        {
            lock (_sharedBindings) {
                outBinding = null;
                outItem = null;
                outAction = AsyncBindingAction.Undefined;
                if (_sharedBindings.Count == 0) {
                    return false;
                }
                else {
                    IAsyncBindingList binding = _sharedBindings.GetAtFront();
                    lock (binding.AsyncEvents) {
                        if (binding.AsyncEvents.Count > 0) {
                            outItem = binding.AsyncEvents.Dequeue();
                            outAction = AsyncBindingAction.FireEvent;
                            outBinding = binding;
                            return true;
                        }
                    }
                    lock (binding.AsyncItems) {
                        if (binding.AsyncItems.Count > 0) {
                            outBinding = binding;
                            KeyValuePair<AsyncBindingAction, IAsyncBindingItem> action = binding.AsyncItems.Dequeue();
                            outItem = action.Value;
                            outAction = action.Key;
                            // Recorded as in flight before the lock is released, so
                            // IsItemsToLoadInBindings does not end loading while the action runs;
                            // the Load and Refresh branches remove it afterwards.
                            binding.AsyncLoadingItems.Add(action.Value);
                            return true;
                        }
                    }
                    return false;
                }
            }
        }

        public void Process()
        {
            ProcessInternal();
            // Clearing the handlers drops the job's references to the lists' handler targets. The
            // pool callback then removes the job from the job list.
            BindingItemLoaded = null;
            BindingItemDeleted = null;
            BindingItemRefreshed = null;
        }

        private bool ProcessInternal()
        {
            while (true) {
                short keepAliveCounter = 0;
                while (!IsItemsToLoadInBindings) {
                    // The counter resets on every outer pass. Example: the checks at 0 through 99
                    // each sleep 50 ms, and the check at 100 returns, about 5 s idle in all.
                    if (keepAliveCounter++ == KEEPALIVE_DELAY / KEEPALIVE_SLEEP) {
                        return true;
                    }
                    Thread.Sleep((Int32)KEEPALIVE_SLEEP);
                }
                IAsyncBindingList binding;
                IAsyncBindingBase item;
                AsyncBindingAction action;
                if (GetNextItem(out binding, out action, out item)) {
                    switch (action) {
                        case AsyncBindingAction.Load:
                            // A true result reports the item for insertion, and false skips it.
                            // Either way the item leaves AsyncLoadingItems afterwards.
                            if (((IAsyncBindingItem)item).LoadAsync()) {
                                ItemChangedEventHandler bindingItemLoaded = BindingItemLoaded;
                                if (bindingItemLoaded != null) {
                                    bindingItemLoaded(binding, (IAsyncBindingItem)item);
                                }
                            }
                            binding.AsyncLoadingItems.Remove((IAsyncBindingItem)item);
                            break;
                        case AsyncBindingAction.Refresh:
                            // A failed refresh is reported as a deletion, so the list removes the
                            // item.
                            if (((IAsyncBindingItem)item).RefreshAsync()) {
                                ItemChangedEventHandler bindingItemRefreshed = BindingItemRefreshed;
                                if (bindingItemRefreshed != null) {
                                    bindingItemRefreshed(binding, (IAsyncBindingItem)item);
                                }
                            }
                            else {
                                ItemChangedEventHandler bindingItemDeleted = BindingItemDeleted;
                                if (bindingItemDeleted != null) {
                                    bindingItemDeleted(binding, (IAsyncBindingItem)item);
                                }
                            }
                            binding.AsyncLoadingItems.Remove((IAsyncBindingItem)item);
                            break;
                        case AsyncBindingAction.FireEvent:
                            // Replays the queued notification through the list's base dispatch on
                            // this thread.
                            binding.OnListChangedInternalInvoke(((IAsyncBindingEvent)item).d, ((IAsyncBindingEvent)item).state);
                            break;
                        default:
                            throw new NotSupportedException("Unsupported binding action: " + action);
                    }
                }
            }
        }
    }
}
