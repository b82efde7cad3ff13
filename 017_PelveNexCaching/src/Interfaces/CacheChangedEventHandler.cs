/*
 * Callback signature receiving a changed value and which cache operation occurred.
 */
namespace PelveNex.Caching.Interfaces
{
    public delegate void CacheChangedEventHandler<TValue>(TValue value, CacheOperation cacheOperation);
}
