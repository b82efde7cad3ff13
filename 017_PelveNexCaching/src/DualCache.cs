/*
 * Two-level cache over any two ICache instances. Reads try level 1, then fall back to level 2 and
 * copy a level 2 hit into level 1. Writes, removals and clears go to both levels under one write
 * lock. Dispose disposes both inner caches, so this object owns them.
 */
using PelveNex.DataBinding.Helpers.Lock;
using PelveNex.Caching.Interfaces;

namespace PelveNex.Caching
{
    public class DualCache<TK, TV> : ICache<TK, TV>
    {
        private readonly ICache<TK, TV> level1Cache;
        private readonly ICache<TK, TV> level2Cache;
        private readonly ILockHelper lockHelper = new ReaderWriterLockSlimHelper();

        public DualCache(ICache<TK, TV> level1Cache, ICache<TK, TV> level2Cache)
        {
            this.level1Cache = level1Cache;
            this.level2Cache = level2Cache;
        }

        public bool TryGetItem(TK key, out TV value)
        {
            // An upgradable read lock lets the lookup take the write lock below without first
            // releasing the read.
            using (lockHelper.ReadUpgradableLock())
            {
                if (level1Cache.TryGetItem(key, out value))
                {
                    return true;
                }
                if (level2Cache.TryGetItem(key, out value))
                {
                    using (lockHelper.WriteLock())
                    {
                        TV level1Value;
                        // Level 1 is checked again under the write lock. If a value is now present
                        // there it is returned instead of the level 2 value, and level 1 is not
                        // overwritten.
                        if (level1Cache.TryGetItem(key, out level1Value))
                        {
                            value = level1Value;
                        }
                        else
                        {
                            // Promotes the level 2 hit, so the next read of this key is served by
                            // level 1.
                            level1Cache.SetItem(key, value);
                        }
                    }
                    return true;
                }
            }

            value = default(TV);
            return false; 
        }

        public void SetItem(TK key, TV value)
        {
            using (lockHelper.WriteLock())
            {
                level1Cache.SetItem(key, value);
                level2Cache.SetItem(key, value);
            }
        }

        public void RemoveItem(TK key)
        {
            using (lockHelper.WriteLock())
            {
                level1Cache.RemoveItem(key);
                level2Cache.RemoveItem(key);
            }
        }

        public void Clear()
        {
            using (lockHelper.WriteLock())
            {
                level1Cache.Clear();
                level2Cache.Clear();
            }
        }

        public void Dispose()
        {
            level1Cache.Dispose();
            level2Cache.Dispose();
        }
    }
}
