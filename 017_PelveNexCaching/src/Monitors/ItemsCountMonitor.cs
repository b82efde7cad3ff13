/*
 * Monitor that bounds a cache by item count. It tracks the count from the Init and CacheChanged
 * calls. Once the count exceeds maxItems, it picks a whole number of pages of the least recently
 * accessed keys for eviction.
 */
using System.Collections.Generic;
using System.Linq;
using PelveNex.Caching.Interfaces;
using PelveNex.Logger.Extension;

namespace PelveNex.Caching.Monitors
{
    public class ItemsCountMonitor<TK, TV> : ICacheMonitor<TK, TV>
    {
        /// <summary>
        /// Upper bound on the item count; a collect is requested only when the count goes strictly
        /// above it.
        /// </summary>
        private readonly int maxItems;
        /// <summary>
        /// Eviction granularity. It must be nonzero, since the count to remove is divided by it.
        /// </summary>
        private readonly int pageSize;

        private bool isCollecting;

        public ItemsCountMonitor(int maxItems, int pageSize)
        {
            NumberOfItems = 0;
            this.maxItems = maxItems;
            this.pageSize = pageSize;
        }

        /// <summary>
        /// Kept in step only by the events the cache raises; it is not recounted after Init.
        /// </summary>
        public int NumberOfItems { get; private set; }

        public bool IsCollectNeeded
        {
            get { return !isCollecting && NumberOfItems > maxItems; }
        }

        public void Init(IEnumerable<ICacheItem<TK, TV>> cache)
        {
            // Counts the items already present when the cache starts, such as those loaded from a
            // persistent file.
            NumberOfItems = cache.Count();
            Log.Helper.Caching().Debug("ItemsCountMonitor => Init number of items: {0} / Max items: {1}", NumberOfItems, maxItems);
        }

        public void CacheChanged(ICacheItem<TK, TV> cacheItem, CacheOperation cacheOperation)
        {
            switch (cacheOperation)
            {
                case CacheOperation.Added:
                    NumberOfItems++;
                    break;
                case CacheOperation.Removed:
                    NumberOfItems--;
                    break;
                case CacheOperation.Cleared:
                    NumberOfItems = 0;
                    break;
            }
            Log.Helper.Caching().Trace("ItemsCountMonitor => Number of items: {0} / Max items: {1}", NumberOfItems, maxItems);
        }

        public IEnumerable<TK> GetCollectableItems(IEnumerable<ICacheItem<TK, TV>> cache)
        {
            try
            {
                isCollecting = true;

                // Rounds the overflow up to whole pages, always removing at least one page. With
                // maxItems 100 and pageSize 10, a count of 101 gives (1/10+1)*10 = 10 keys, and a
                // count of 115 gives (15/10+1)*10 = 20 keys.
                var numberOfItemsToRemove = ((NumberOfItems - maxItems) / pageSize + 1) * pageSize;

                Log.Helper.Caching().Debug("ItemsCountMonitor => Remove {0} items from cache", numberOfItemsToRemove);

                // Oldest last access first, with ties broken by the older creation time. ToList
                // materializes the keys before the flag is reset and before the cache starts
                // removing from the same sequence.
                return
                    cache.OrderBy(item => item.LastAccessTime)
                        .ThenBy(item => item.CreationTime)
                        .Select(item => item.Key)
                        .Take(numberOfItemsToRemove).ToList();
            }
            finally
            {
                isCollecting = false;
            }
        }

        public virtual void OnItemsCollecting()
        {

        }

        public virtual void OnItemsCollected()
        {

        }
    }
}
