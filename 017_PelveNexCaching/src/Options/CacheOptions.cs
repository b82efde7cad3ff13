/*
 * Pairs the validator consulted on each cache hit with the monitor that receives cache events.
 * Both are required, and a null for either throws ArgumentNullException.
 */
using System;
using PelveNex.Caching.Interfaces;
using PelveNex.Caching.Interfaces.CacheOptions;

namespace PelveNex.Caching.Options
{
    public class CacheOptions<TK, TV> : ICacheOptions<TK, TV>
    {
        public CacheOptions(ICacheValidator<TK, TV> cacheValidator, ICacheMonitor<TK, TV> cacheMonitor)
        {
            if (cacheValidator == null) throw new ArgumentNullException("cacheValidator");
            if (cacheMonitor == null) throw new ArgumentNullException("cacheMonitor");
            CacheValidator = cacheValidator;
            CacheMonitor = cacheMonitor;
        }

        public ICacheValidator<TK, TV> CacheValidator { get; private set; }
        public ICacheMonitor<TK, TV> CacheMonitor { get; private set; }
    }
}
