/*
 * Persistent cache options built on the defaults: accept-all validator and no-op monitor. They add
 * the file path and the serializer. An empty or null path throws ArgumentException; a null
 * serializer throws ArgumentNullException.
 */
using System;
using PelveNex.Caching.Interfaces;
using PelveNex.Caching.Interfaces.CacheOptions;

namespace PelveNex.Caching.Options
{
    public class DefaultPersistentCacheOptions<TK, TV> : DefaultCacheOptions<TK, TV>, IPersistentCacheOptions<TK, TV>
    {
        public DefaultPersistentCacheOptions(string cacheFile, ICacheSerializer<TK, TV> cacheSerializer)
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
