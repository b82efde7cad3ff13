/*
 * Options whose validator accepts every item and whose monitor never asks for eviction.
 */
using PelveNex.Caching.Monitors;
using PelveNex.Caching.Validators;

namespace PelveNex.Caching.Options
{
    public class DefaultCacheOptions<TK, TV> : CacheOptions<TK, TV>
    {
        public DefaultCacheOptions() : base(new DefaultValidator<TK, TV>(), new DefaultMonitor<TK, TV>())
        {}
    }
}
