/*
 * Base for caches that keep their items in a storage chosen by a subclass, which supplies the five
 * internal abstract methods. Public reads and writes wrap those methods in a reader/writer lock.
 * After the lock is released they raise CacheItemChanged, which feeds the options' monitor. When
 * the monitor asks for it, the cache evicts the keys the monitor names. Subclasses must call
 * CacheInitialized once their storage is ready, so the monitor sees the items already present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PelveNex.DataBinding;
using PelveNex.DataBinding.Helpers.Lock;
using PelveNex.Logger.Extension;
using PelveNex.Caching.Interfaces;
using PelveNex.Caching.Interfaces.CacheOptions;

namespace PelveNex.Caching
{
    /// <summary>
    /// TOptions carries the validator and the monitor; the subclass picks a narrower options type
    /// when it needs more settings.
    /// </summary>
    public abstract class BaseCache<TK, TV, TOptions> : ICache<TK, TV>, IEnumerable<ICacheItem<TK, TV>>
        where TOptions : class, ICacheOptions<TK, TV>
    {
        /// <summary>
        /// Guards every call into the subclass storage, and is handed to each enumerator so that
        /// iteration uses the same lock.
        /// </summary>
        private readonly ILockHelper lockHelper = new ReaderWriterLockSlimHelper();
        /// <summary>
        /// Set only while Collect runs. The removals done by Collect raise events that re-enter
        /// RaiseCacheMonitor, and this flag keeps them from starting a nested collect.
        /// </summary>
        private bool isCollecting;

        protected BaseCache(TOptions cacheOptions)
        {
            if (cacheOptions == null) throw new ArgumentNullException("cacheOptions");
            CacheOptions = cacheOptions;

            // Every Added, Removed or Cleared event reaches the monitor through this handler until
            // Dispose unhooks it.
            CacheItemChanged += RaiseCacheMonitor;
        }

        protected event CacheChangedEventHandler<ICacheItem<TK, TV>> CacheItemChanged;

        protected TOptions CacheOptions { get; private set; }

        public virtual void Dispose()
        {
            CacheItemChanged -= RaiseCacheMonitor;
        }

        /// <summary>
        /// The lookup holds only a read lock. Validation, the access-time update and the removal of
        /// a rejected item all happen after the lock is released.
        /// </summary>
        public bool TryGetItem(TK key, out TV value)
        {
            ICacheItem<TK, TV> cacheItem;
            bool getItemResult;
            using (lockHelper.ReadLock())
            {
                getItemResult = TryGetCacheItem(key, out cacheItem);
            }

            if (getItemResult)
            {
                if (ValidateCacheItem(cacheItem))
                {
                    ((CacheItem<TK,TV>)cacheItem).UpdateLastAccessTime();
                    value = cacheItem.Value;
                    return true;
                }
                // A stored item the validator rejects is removed through RemoveItem, so the
                // monitor receives a Removed event, and the caller gets a miss.
                RemoveItem(key);
            }

            value = default(TV);
            return false;
        }

        public void SetItem(TK key, TV value)
        {
            ICacheItem<TK, TV> cacheItem = new CacheItem<TK, TV>(key, value);
            ICacheItem<TK, TV> oldCacheItem = null;
            // The old item is captured in the same write lock as the overwrite, so it is exactly
            // the item that was replaced.
            using (lockHelper.WriteLock())
            {
                if (!TryGetCacheItem(key, out oldCacheItem))
                {
                    oldCacheItem = null;
                }
                SetCacheItem(key, cacheItem);
            }

            if (oldCacheItem != null)
            {
                // Replacing a key raises Removed and then Added. A counting monitor nets to zero:
                // with 5 items, -1 then +1 leaves 5.
                OnCacheChanged(oldCacheItem, CacheOperation.Removed);
            }
            OnCacheChanged(cacheItem, CacheOperation.Added);
        }

        public void RemoveItem(TK key)
        {
            ICacheItem<TK, TV> cacheItem;
            bool getItemResult;
            bool removeItemResult;
            using (lockHelper.WriteLock())
            {
                getItemResult = TryGetCacheItem(key, out cacheItem);
                removeItemResult = RemoveCacheItem(key, cacheItem);
            }

            // An event is raised only if the key existed and the storage reported a removal, so
            // removing an absent key leaves monitors untouched.
            if (removeItemResult && getItemResult)
            {
                OnCacheChanged(cacheItem, CacheOperation.Removed);
            }
        }

        public void Clear()
        {
            using (lockHelper.WriteLock())
            {
                ClearCache();
            }
            // Cleared carries a null item; monitors reset their state instead of reading it.
            OnCacheChanged(null, CacheOperation.Cleared);
        }

        /// <summary>
        /// Passes the cache itself as an item sequence, so the monitor can count or inspect what
        /// the storage already holds.
        /// </summary>
        protected void CacheInitialized()
        {
            CacheOptions.CacheMonitor.Init(this);
        }

        #region IEnumerable

        public IEnumerator<ICacheItem<TK, TV>> GetEnumerator()
        {
            return new SafeEnumerator<ICacheItem<TK, TV>>(GetCacheItems(), lockHelper);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        private void OnCacheChanged(ICacheItem<TK, TV> cacheItem, CacheOperation cacheOperation)
        {
            var handler = CacheItemChanged;
            if (handler != null) handler(cacheItem, cacheOperation);
        }

        private bool ValidateCacheItem(ICacheItem<TK, TV> cacheItem)
        {
            return CacheOptions.CacheValidator.ValidateItem(cacheItem);
        }

        private void RaiseCacheMonitor(ICacheItem<TK, TV> cacheItem, CacheOperation cacheOperation)
        {
            CacheOptions.CacheMonitor.CacheChanged(cacheItem, cacheOperation);
            // The monitor is updated first, so IsCollectNeeded reflects the change just made.
            if(CacheOptions.CacheMonitor.IsCollectNeeded && !isCollecting)
            {
                Log.Helper.Caching().Debug("Collect needed by monitor on cache {0}", GetType());
                Collect();
            }
        }

        private void Collect()
        {
            try
            {
                CacheOptions.CacheMonitor.OnItemsCollecting();
                isCollecting = true;
                // Each key is removed through the public RemoveItem, which takes its own write
                // lock and raises Removed, keeping the monitor's state in step during the collect.
                foreach (var itemToRemove in CacheOptions.CacheMonitor.GetCollectableItems(this))
                {
                    RemoveItem(itemToRemove);
                }
            }
            finally
            {
                isCollecting = false;
                CacheOptions.CacheMonitor.OnItemsCollected();
            }
        }

        #region Abstract Methods

        /// <summary>
        /// These are called by the base class while it holds the write or read lock, except
        /// GetCacheItems, whose result is enumerated through the lock helper.
        /// </summary>
        internal abstract bool TryGetCacheItem(TK key, out ICacheItem<TK, TV> cacheItem);

        internal abstract void SetCacheItem(TK key, ICacheItem<TK, TV> cacheItem);

        internal abstract bool RemoveCacheItem(TK key, ICacheItem<TK, TV> cacheItem);

        internal abstract void ClearCache();

        internal abstract IEnumerable<ICacheItem<TK, TV>> GetCacheItems();

        #endregion
    }
}
