/*
 * Wraps a ReaderWriterLockSlim in a disposable handle, so a caller can hold a lock for the length
 * of a using block. The constructor enters the lock in one of three modes, and Dispose exits that
 * same mode. Lock, TryLock and Unlock all switch on the one stored mode, so every exit matches its
 * enter. The timeout constructor records whether the lock was won, and disposing a handle that won
 * nothing throws instead of exiting.
 */
using System;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.Database;

namespace LandeZa.OpticsPro.Database
{
    /// <summary>
    /// Holds a lock on the database until disposed
    /// </summary>
    internal class DbLock : IDisposable
    {
        private readonly ReaderWriterLockSlim locker;
        private readonly DbLockMode mode;
        /// <summary>
        /// True only when this handle entered the lock, and Dispose checks it before it exits.
        /// </summary>
        private readonly bool hasLock;

        internal DbLock(ReaderWriterLockSlim locker, DbLockMode mode)
        {
            this.locker = locker;
            this.mode = mode;
            Lock();
            // This runs only after Lock returns. If Lock throws for an unknown mode, no handle is
            // built and there is nothing to dispose.
            hasLock = true;
        }

        internal DbLock(ReaderWriterLockSlim locker, DbLockMode mode, int tryLockTimeout, out bool success)
        {
            this.locker = locker;
            this.mode = mode;
            TryLock(tryLockTimeout, out success);
            // On a timeout success is false, and disposing this handle throws
            // InvalidOperationException.
            hasLock = success;
        }

        public void Dispose()
        {
            if (hasLock)
            {
                Unlock();
                return;
            }
            throw new InvalidOperationException("Not lock acquired");
        }

        private void Lock()
        {
            switch (mode)
            {
                case DbLockMode.Read:
                    locker.EnterReadLock();
                    return;
                case DbLockMode.UpgradableRead:
                    locker.EnterUpgradeableReadLock();
                    return;
                case DbLockMode.Write:
                    locker.EnterWriteLock();
                    return;
                default:
                    // Any value other than the three modes is rejected before the lock is touched.
                    throw new NotSupportedException();
            }
        }

        private void TryLock(int tryLockTimeout, out bool success)
        {
            switch (mode)
            {
                case DbLockMode.Read:
                    // The timeout is in milliseconds. For ReaderWriterLockSlim, -1 waits forever
                    // and 0 makes a single attempt without waiting.
                    success = locker.TryEnterReadLock(tryLockTimeout);
                    return;
                case DbLockMode.UpgradableRead:
                    success = locker.TryEnterUpgradeableReadLock(tryLockTimeout);
                    return;
                case DbLockMode.Write:
                    success = locker.TryEnterWriteLock(tryLockTimeout);
                    return;
                default:
                    throw new NotSupportedException();
            }
        }

        private void Unlock()
        {
            switch (mode)
            {
                case DbLockMode.Read:
                    locker.ExitReadLock();
                    return;
                case DbLockMode.UpgradableRead:
                    locker.ExitUpgradeableReadLock();
                    return;
                case DbLockMode.Write:
                    locker.ExitWriteLock();
                    return;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
