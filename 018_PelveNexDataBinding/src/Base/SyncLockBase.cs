using PelveNex.DataBinding.Helpers.Lock;

namespace PelveNex.DataBinding.Base
{
    /// <summary>
    /// Gives a class one lock, chosen by LockType, that its members and callers share through
    /// SyncLock.
    /// </summary>
    public abstract class SyncLockBase : ISyncLockBase
    {
        private readonly ILockHelper _syncLock;

        protected SyncLockBase(LockType lockType)
        {
            _syncLock = lockType == LockType.Null
                ? new NullLockHelper()
                : new ReaderWriterLockSlimHelper();
        }

        public ILockHelper SyncLock
        {
            get { return _syncLock; }
        }
    }
}
