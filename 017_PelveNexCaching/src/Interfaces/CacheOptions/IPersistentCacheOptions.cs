/*
 * Adds a backing file path and serializer to the basic cache options.
 */
namespace PelveNex.Caching.Interfaces.CacheOptions
{
    public interface IPersistentCacheOptions<TK, TV> : ICacheOptions<TK, TV>
    {
        string CacheFile { get; }

        ICacheSerializer<TK, TV> CacheSerializer { get; }
    }
}
