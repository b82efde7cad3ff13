/*
 * Read, upgradable-read and write lock acquisition, each returning an IDisposable scope for a
 * using block; the Try forms report success through hasLock.
 */
using System;

namespace PelveNex.DataBinding.Helpers.Lock
{
    public interface ILockHelper
    {
        IDisposable ReadLock();
        IDisposable ReadUpgradableLock();
        IDisposable WriteLock();
        IDisposable TryReadLock(Int32 milliSeconds, out Boolean hasLock);
        IDisposable TryWriteLock(Int32 milliSeconds, out Boolean hasLock);
    }
}
