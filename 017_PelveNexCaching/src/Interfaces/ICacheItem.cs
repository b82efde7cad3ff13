/*
 * Read-only view of a cache entry: key, value, creation and last-access times.
 */
using System;

namespace PelveNex.Caching.Interfaces
{
    public interface ICacheItem<out TK, out TV>
    {
        DateTime CreationTime { get; }

        DateTime LastAccessTime { get; }

        TK Key { get; }

        TV Value { get; }
    }
}
