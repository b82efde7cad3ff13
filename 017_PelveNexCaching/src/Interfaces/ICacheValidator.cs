/*
 * Contract deciding whether a cached item is still acceptable.
 */
namespace PelveNex.Caching.Interfaces
{
    public interface ICacheValidator<TK, TV>
    {
        bool ValidateItem(ICacheItem<TK, TV> value);
    }
}
