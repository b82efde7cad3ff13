/*
 * Persistent cache options with a caller-chosen validator and monitor, plus the file path and
 * serializer. The base constructor runs first, so a null validator or monitor is reported before
 * the path and serializer checks.
 */
using System;
using PelveNex.Caching.Interfaces;
using PelveNex.Caching.Interfaces.CacheOptions;

namespace PelveNex.Caching.Options
{
    public class PersistentCacheOptions<TK, TV> : CacheOptions<TK, TV>, IPersistentCacheOptions<TK, TV>
    {

        public PersistentCacheOptions(string cacheFile, ICacheSerializer<TK, TV> cacheSerializer, ICacheValidator<TK, TV> cacheValidator, ICacheMonitor<TK, TV> cacheMonitor) : base(cacheValidator, cacheMonitor)
        {
            if (string.IsNullOrEmpty(cacheFile)) throw new ArgumentException("cacheFile can't be null or empty");
            if (cacheSerializer == null) throw new ArgumentNullException("cacheSerializer");
            CacheFile = cacheFile;
            CacheSerializer = cacheSerializer;
        }

        public string CacheFile { get; private set; }

        public ICacheSerializer<TK, TV> CacheSerializer { get; private set; }
    }
}
