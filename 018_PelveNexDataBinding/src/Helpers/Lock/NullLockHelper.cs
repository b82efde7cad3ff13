/*
 * Implements ILockHelper with no locking: every call returns the same shared object, whose Dispose
 * does nothing, so using blocks work unchanged.
 */
using System;

namespace PelveNex.DataBinding.Helpers.Lock
{
    /// <summary>
    /// The helper for LockType.Null: every lock is granted at once and guards nothing.
    /// </summary>
    public class NullLockHelper : ILockHelper
    {
        /// <summary>
        /// One instance serves every helper and call, since it holds no state.
        /// </summary>
        private static readonly IDisposable NoLock = new NullLock();

        public IDisposable ReadLock()
        {
            return NoLock;
        }

        public IDisposable ReadUpgradableLock()
        {
            return NoLock;
        }

        public IDisposable WriteLock()
        {
            return NoLock;
        }

        public IDisposable TryReadLock(Int32 milliSeconds, out Boolean hasLock)
        {
            // Reports success at once and ignores the timeout.
            hasLock = true;
            return NoLock;
        }

        public IDisposable TryWriteLock(Int32 milliSeconds, out Boolean hasLock)
        {
            hasLock = true;
            return NoLock;
        }

        private sealed class NullLock : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
