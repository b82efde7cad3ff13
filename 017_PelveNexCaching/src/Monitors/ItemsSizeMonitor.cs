/*
 * Keeps a running total of item sizes, measured by a caller-supplied function, and asks for
 * collection once the total passes a maximum. Init sets the total from all items, CacheChanged
 * adjusts it per change, and GetCollectableItems picks least recently accessed keys covering whole
 * pages of excess. The two collection hooks do nothing unless overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelveNex.Caching.Interfaces;
using PelveNex.Logger.Extension;

namespace PelveNex.Caching.Monitors
{
    public class ItemsSizeMonitor<TK, TV> : ICacheMonitor<TK, TV>
    {
        private readonly ulong maxSize;
        private readonly ulong pageSize;
        /// <summary>
        /// The same callback adds and subtracts an item's size, so it must return the same size for
        /// an item every time, or CurrentSize drifts.
        /// </summary>
        private readonly Func<ICacheItem<TK, TV>, ulong> computeSizeCallback;

        public ItemsSizeMonitor(ulong maxSize, ulong pageSize, Func<ICacheItem<TK, TV>, ulong> computeSizeCallback)
        {
            CurrentSize = 0;
            this.maxSize = maxSize;
            this.pageSize = pageSize;
            this.computeSizeCallback = computeSizeCallback;
        }

        public ulong CurrentSize { get; private set; }

        /// <summary>
        /// Strictly greater, so a total equal to maxSize needs no collection.
        /// </summary>
        public bool IsCollectNeeded => CurrentSize > maxSize;

        public void Init(IEnumerable<ICacheItem<TK, TV>> cache)
        {
            // Enumerable.Sum has no ulong overload, so sizes are summed as decimal and cast back.
            CurrentSize = (ulong)cache.Sum(p => (decimal)this.computeSizeCallback(p));
            Log.Helper.Caching().Debug("ItemsSizeMonitor => Init - Usage = {0:0}% ({1}kb / {2}kb)", (double)CurrentSize / this.maxSize * 100, CurrentSize / 1024, this.maxSize / 1024);
        }

        public void CacheChanged(ICacheItem<TK, TV> cacheItem, CacheOperation cacheOperation)
        {
            switch (cacheOperation)
            {
                case CacheOperation.Added:
                    CurrentSize += this.computeSizeCallback(cacheItem);
                    break;
                case CacheOperation.Removed:
                    CurrentSize -= this.computeSizeCallback(cacheItem);
                    break;
                case CacheOperation.Cleared:
                    CurrentSize = 0;
                    break;
            }

            Log.Helper.Caching().Trace("ItemsSizeMonitor => Changed - Usage = {0:0}% ({1}kb / {2}kb)", (double)CurrentSize / this.maxSize * 100, CurrentSize / 1024, this.maxSize / 1024);
        }

        public IEnumerable<TK> GetCollectableItems(IEnumerable<ICacheItem<TK, TV>> cache)
        {
            // Expects CurrentSize above maxSize, and pageSize must be non-zero. The excess is
            // rounded up to whole pages plus one: maxSize 1000, pageSize 256, CurrentSize 1300
            // gives excess 300, 300/256 = 1, so 2 pages, 512 bytes. An exact multiple still gets
            // an extra page.
            ulong pageSizeNeeded = (CurrentSize - this.maxSize) / this.pageSize + 1;
            ulong sizeToCollect = pageSizeNeeded * this.pageSize;
            ulong sizeCollected = 0;

            Log.Helper.Caching().Debug("ItemsSizeMonitor => Remove {0}kb from cache", sizeToCollect / 1024);
            // Oldest access comes first, with ties broken by creation time. ToList runs the query
            // once now, so the sizeCollected counter in the closure is not re-run on later
            // enumeration.
            return
                cache.OrderBy(cacheItem => cacheItem.LastAccessTime)
                    .ThenBy(cacheItem => cacheItem.CreationTime)
                    .TakeWhile(cacheItem =>
                    {
                        // The check happens before adding, so the item that crosses the target is
                        // still taken. With a target of 512 and sizes 300, 300 and 100, the first
                        // two are taken (600), and the third stops the run.
                        bool shouldRemove = sizeCollected <= sizeToCollect;
                        if (shouldRemove)
                        {
                            sizeCollected += this.computeSizeCallback(cacheItem);
                        }

                        return shouldRemove;
                    })
                    .Select(i => i.Key)
                    .ToList();
        }

        /// <summary>
        /// Empty virtual hooks that subclasses can override around a collection.
        /// </summary>
        public virtual void OnItemsCollecting()
        {
        }

        public virtual void OnItemsCollected()
        {
        }
    }
}
