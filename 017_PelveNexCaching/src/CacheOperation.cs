/*
 * Names the kinds of change a cache reports: added, removed or cleared.
 */
namespace PelveNex.Caching
{
    public enum CacheOperation
    {
        Added,
        Removed,
        Cleared
    }
}
