/*
 * An ordered set of display filters applied to items before they join an AsyncBindingList. Each
 * filter is a delegate that clears a flag on fresh event args to hide an item. Adding or removing
 * a filter raises FilterAdded or FilterRemoved while the filter lock is held, and FilterItem runs
 * the set under that same lock.
 */
using System;
using System.Collections.Generic;

namespace PelveNex.DataBinding.AsyncBindings
{
    public class BindingFilters<TItem> where TItem : class, IBindingItem<TItem>
    {
        public delegate void FilterChangedEventHandler(FilterDelegate filter);

        public class FilterEventArgs
        {
            public bool Displayable = true;
        }

        public delegate void FilterDelegate(TItem item, FilterEventArgs e);

        readonly List<FilterDelegate> _browserItemsFilters = new List<FilterDelegate>();

        /// <summary>
        /// A duplicate, judged by delegate equality, is refused with false and raises no event.
        /// </summary>
        public bool AddFilter(FilterDelegate filter)
        {
            lock (_browserItemsFilters) {
                if (_browserItemsFilters.Contains(filter)) {
                    return false;
                }
                _browserItemsFilters.Add(filter);
                RaiseFilterAdded(filter);
                return true;
            }
        }

        public void AddFilter(List<FilterDelegate> filters)
        {
            foreach (FilterDelegate filter in filters) {
                AddFilter(filter);
            }
        }

        internal bool RemoveFilter(FilterDelegate filter)
        {
            lock (_browserItemsFilters) {
                bool Result = _browserItemsFilters.Remove(filter);
                if (Result) {
                    RaiseFilterRemoved(filter);
                }
                return Result;
            }
        }

        public event FilterChangedEventHandler FilterAdded;

        private void RaiseFilterAdded(FilterDelegate filter)
        {
            if (FilterAdded != null)
            {
                FilterAdded(filter);
            }
        }

        public event FilterChangedEventHandler FilterRemoved;

        private void RaiseFilterRemoved(FilterDelegate filter)
        {
            if (FilterRemoved != null)
            {
                FilterRemoved(filter);
            }
        }

        /// <summary>
        /// Each filter gets new args that start displayable, and its verdict is written to the
        /// item; the first rejection stops the run. Example: if A passes and B rejects, C never
        /// runs and the item ends hidden. With no filters, the item's flag is left as it was.
        /// </summary>
        public void FilterItem(TItem item)
        {
            lock (_browserItemsFilters) {
                foreach (FilterDelegate filter in _browserItemsFilters) {
                    FilterEventArgs e = new FilterEventArgs();
                    filter(item, e);
                    item.BindingItemState.Displayable = e.Displayable;
                    if (!item.BindingItemState.Displayable) {
                        return;
                    }
                }
                return;
            }
        }
    }
}
