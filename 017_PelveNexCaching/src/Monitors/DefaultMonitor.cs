/*
 * Monitor that never asks for eviction and ignores every cache event. Because IsCollectNeeded is
 * always false, BaseCache never calls GetCollectableItems, which returns null.
 */
using System.Collections.Generic;
using PelveNex.Caching.Interfaces;

namespace PelveNex.Caching.Monitors
{
    public class DefaultMonitor<TK, TV> : ICacheMonitor<TK, TV>
    {
        public bool IsCollectNeeded
        {
            get { return false; }
        }

        public void Init(IEnumerable<ICacheItem<TK, TV>> cache)
        {
            
        }

        public void CacheChanged(ICacheItem<TK, TV> cacheItem, CacheOperation cacheOperation)
        {
            
        }

        public IEnumerable<TK> GetCollectableItems(IEnumerable<ICacheItem<TK, TV>> cache)
        {
            return null;
        }

        public virtual void OnItemsCollecting()
        {
            
        }

        public virtual void OnItemsCollected()
        {
            
        }
    }
}
