/*
 * Contract for a policy that follows cache contents and decides eviction. It is seeded with the
 * full item set, notified of each change, reports whether collection is needed, and names keys to
 * collect, with hooks around the collection.
 */
using System.Collections.Generic;

namespace PelveNex.Caching.Interfaces
{
    public interface ICacheMonitor<TK, TV>
    {
        bool IsCollectNeeded { get; }

        void Init(IEnumerable<ICacheItem<TK, TV>> cache);

        void CacheChanged(ICacheItem<TK, TV> cacheItem, CacheOperation cacheOperation);

        IEnumerable<TK> GetCollectableItems(IEnumerable<ICacheItem<TK, TV>> cache);

        void OnItemsCollecting();

        void OnItemsCollected();
    }
}
