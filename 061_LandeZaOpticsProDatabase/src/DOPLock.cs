/*
 * Wraps ReaderWriterLockSlim so that each read, upgradeable-read and write acquire or release also
 * takes a function name from the caller. Each call logs a debug line with that name to the
 * database logger, and any failure from the base lock is logged and then rethrown. The base lock's
 * rules still hold: each Enter must be paired with the matching Exit on the same thread, and the
 * constructor's recursion policy decides whether re-entry is allowed.
 */
using System;
using System.Threading;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Database
{
    public class DOPLock : ReaderWriterLockSlim
    {
        #region .ctors

        /// <summary>
        /// The policy goes straight to the base lock. Under LockRecursionPolicy.NoRecursion, a
        /// thread that enters a lock it already holds gets a LockRecursionException, which the
        /// Enter methods below log and rethrow.
        /// </summary>
        public DOPLock(LockRecursionPolicy policy)
            : base(policy)
        {
        }

        #endregion

        #region reader lock
        public void EnterReadLock(string functionName)
        {
            // The debug line is written before the wait, so a thread that is still blocked on the
            // lock has already logged its entry.
            Log.Helper.Database().Debug("Entering reader lock" + functionName);
            try
            {
                base.EnterReadLock();
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(e, "Error acquiring read lock" + functionName);
                // The bare throw keeps the original exception and its stack trace after logging.
                throw;
            }
        }

        public new void ExitReadLock(string functionName)
        {
            Log.Helper.Database().Debug("Exiting reader lock" + functionName);
            try
            {
                // If this thread does not hold a read lock, the base lock throws
                // SynchronizationLockException, which is logged and rethrown.
                base.ExitReadLock();
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(e, "Error releasing read lock" + functionName);
                throw;
            }
        }

        public void EnterUpgradeableReadLock(string functionName)
        {
            Log.Helper.Database().Debug("Entering EnterUpgradeableReadLock lock" + functionName);
            try
            {
                base.EnterUpgradeableReadLock();
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(e, "Error acquiring EnterUpgradeableReadLock lock" + functionName);
                throw;
            }
        }

        public new void ExitUpgradeableReadLock(string functionName)
        {
            Log.Helper.Database().Debug("Exiting EnterUpgradeableReadLock lock" + functionName);
            try
            {
                base.ExitUpgradeableReadLock();
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(e, "Error EnterUpgradeableReadLock read lock" + functionName);
                throw;
            }
        }

        #endregion

        #region writer lock

        public void EnterWriteLock(string functionName)
        {
            Log.Helper.Database().Debug("Entering writer lock" + functionName);
            try
            {
                base.EnterWriteLock();
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(e, "Error acquiring write lock" + functionName);
                throw;
            }
        }

        public new void ExitWriteLock(string functionName)
        {
            Log.Helper.Database().Debug("Exiting writer lock" + functionName);
            try
            {
                base.ExitWriteLock();
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(e, "Error releasing write lock" + functionName);
                throw;
            }
        }

        #endregion writer lock
    }
}
