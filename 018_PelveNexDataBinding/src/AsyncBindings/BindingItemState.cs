/*
 * Holds the flags and refresh signal for one item. IsLoaded starts false and Displayable starts
 * true, both with internal setters. RefreshItem raises ItemRefresh, which AsyncBindingList handles
 * by queueing a refresh while the item is in the list.
 */
namespace PelveNex.DataBinding.AsyncBindings
{
    public class BindingItemState
    {
        public BindingItemState()
        {
            IsLoaded = false;
            Displayable = true;
        }

        public bool IsLoaded { get; internal set; }

        public bool Displayable { get; internal set; }

        internal delegate void ItemRefreshEventHandler(IAsyncBindingItem item);

        internal event ItemRefreshEventHandler ItemRefresh;

        internal void RefreshItem(IAsyncBindingItem item)
        {
            ItemRefreshEventHandler itemRefresh = ItemRefresh;
            if (itemRefresh != null)
            {
                itemRefresh(item);
            }
        }
    }
}
