/*
 * Cache entry holding a key, a value and two UTC timestamps, creation and last access. New entries
 * start with both times equal to now. Deserialize restores the stored times unchanged, so
 * reloading persisted items keeps their age and access order.
 */
using System;
using PelveNex.Caching.Interfaces;

namespace PelveNex.Caching
{
    internal class CacheItem<TK, TV> : ICacheItem<TK, TV>
    {
        internal CacheItem(TK key, TV value)
        {
            Key = key;
            Value = value;
            CreationTime = DateTime.UtcNow;
            // Starts equal to the creation time, so items never read sort by their creation time
            // when ordered by access.
            LastAccessTime = CreationTime;
        }

        private CacheItem(TK key, TV value, DateTime creationTime, DateTime lastAccessTime)
        {
            Key = key;
            Value = value;
            CreationTime = creationTime;
            LastAccessTime = lastAccessTime;
        }

        /// <summary>
        /// Used as the item factory when PersistentCache reads values back, keeping the saved
        /// timestamps instead of resetting them to now.
        /// </summary>
        public static ICacheItem<TK, TV> Deserialize(TK key, TV value, DateTime creationDate, DateTime lastAccessDate)
        {
            return new CacheItem<TK, TV>(key, value, creationDate, lastAccessDate);
        }

        #region ICacheItem<TK,TV>

        public DateTime CreationTime { get; private set; }
        public DateTime LastAccessTime { get; private set; }
        public TK Key { get; private set; }
        public TV Value { get; private set; }

        #endregion

        public void UpdateLastAccessTime()
        {
            LastAccessTime = DateTime.UtcNow;
        }
    }
}
