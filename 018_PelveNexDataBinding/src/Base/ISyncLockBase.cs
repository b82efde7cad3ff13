/*
 * Contract for objects that expose an ILockHelper through SyncLock.
 */
using PelveNex.DataBinding.Helpers.Lock;

namespace PelveNex.DataBinding.Base
{
    public interface ISyncLockBase
    {
        ILockHelper SyncLock { get; }
    }
}
