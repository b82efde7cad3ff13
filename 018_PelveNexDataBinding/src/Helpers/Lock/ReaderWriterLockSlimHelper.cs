using System;
using System.Threading;

namespace PelveNex.DataBinding.Helpers.Lock
{
    /// <summary>
    /// A ReaderWriterLockSlim that allows recursion, so a thread holding the write or upgradeable
    /// lock can call members that take the read or write lock again. Each lock is released when
    /// the returned object is disposed.
    /// </summary>
    public class ReaderWriterLockSlimHelper : ILockHelper
    {
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public IDisposable ReadLock()
        {
            _lock.EnterReadLock();
            return new Releaser(_lock.ExitReadLock);
        }

        public IDisposable ReadUpgradableLock()
        {
            _lock.EnterUpgradeableReadLock();
            return new Releaser(_lock.ExitUpgradeableReadLock);
        }

        public IDisposable WriteLock()
        {
            _lock.EnterWriteLock();
            return new Releaser(_lock.ExitWriteLock);
        }

        public IDisposable TryReadLock(Int32 milliSeconds, out Boolean hasLock)
        {
            hasLock = _lock.TryEnterReadLock(milliSeconds);
            return hasLock ? new Releaser(_lock.ExitReadLock) : new Releaser(null);
        }

        public IDisposable TryWriteLock(Int32 milliSeconds, out Boolean hasLock)
        {
            hasLock = _lock.TryEnterWriteLock(milliSeconds);
            return hasLock ? new Releaser(_lock.ExitWriteLock) : new Releaser(null);
        }

        /// <summary>
        /// Runs the exit action once, on the first Dispose.
        /// </summary>
        private sealed class Releaser : IDisposable
        {
            private Action _exit;

            public Releaser(Action exit)
            {
                _exit = exit;
            }

            public void Dispose()
            {
                var exit = Interlocked.Exchange(ref _exit, null);
                if (exit != null)
                {
                    exit();
                }
            }
        }
    }
}
