/*
 * In-memory cache backed by a Dictionary, plugging the dictionary's get, set, remove and clear
 * calls into BaseCache's abstract storage methods. The constructor ends with CacheInitialized, so
 * the monitor starts from the empty dictionary.
 */
using System.Collections.Generic;
using PelveNex.Caching.Interfaces;
using PelveNex.Caching.Interfaces.CacheOptions;

namespace PelveNex.Caching
{
    public class MemoryCache<TK, TV> : BaseCache<TK, TV, ICacheOptions<TK ,TV>>
    {
        private readonly Dictionary<TK, ICacheItem<TK, TV>> dict = new Dictionary<TK, ICacheItem<TK, TV>>();

        public MemoryCache(ICacheOptions<TK, TV> cacheOptions) : base(cacheOptions)
        {
            CacheInitialized();
        }

        internal override bool TryGetCacheItem(TK key, out ICacheItem<TK, TV> cacheItem)
        {
            return dict.TryGetValue(key, out cacheItem);
        }

        internal override void SetCacheItem(TK key, ICacheItem<TK, TV> cacheItem)
        {
            dict[key] = cacheItem;
        }

        internal override bool RemoveCacheItem(TK key, ICacheItem<TK, TV> cacheItem)
        {
            // Only the key matters here; the item argument is ignored.
            return dict.Remove(key);
        }

        internal override void ClearCache()
        {
            dict.Clear();
        }

        internal override IEnumerable<ICacheItem<TK, TV>> GetCacheItems()
        {
            // Returns the dictionary's live value collection rather than a copy.
            return dict.Values;
        }
    }
}
