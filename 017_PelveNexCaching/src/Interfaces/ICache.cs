/*
 * Contract for a disposable key-value cache: lookup, store, remove and clear.
 */
using System;

namespace PelveNex.Caching.Interfaces
{
    public interface ICache<TK, TV> : IDisposable
    {
        bool TryGetItem(TK key, out TV value);

        void SetItem(TK key, TV value);

        void RemoveItem(TK key);

        void Clear();
    }
}
