/*
 * Bundles the validator and monitor a cache is configured with.
 */
namespace PelveNex.Caching.Interfaces.CacheOptions
{
    public interface ICacheOptions<TK, TV>
    {
        ICacheValidator<TK, TV> CacheValidator { get; }

        ICacheMonitor<TK, TV> CacheMonitor { get; }
    }
}
