using System;
using System.Collections;
using System.Collections.Generic;

using PelveNex.DataBinding.Helpers.Lock;

namespace PelveNex.DataBinding
{
    /// <summary>
    /// Enumerates a collection while holding its read lock: the lock is taken when the enumerator
    /// is created and released when it is disposed (foreach does this), so no writer can change
    /// the collection during the iteration.
    /// </summary>
    public class SafeEnumerator<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> _inner;
        private IDisposable _lock;

        public SafeEnumerator(IEnumerable<T> items, ILockHelper lockHelper)
        {
            _lock = lockHelper.ReadLock();
            try
            {
                _inner = items.GetEnumerator();
            }
            catch
            {
                _lock.Dispose();
                throw;
            }
        }

        public T Current
        {
            get { return _inner.Current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return _inner.MoveNext();
        }

        public void Reset()
        {
            _inner.Reset();
        }

        public void Dispose()
        {
            var heldLock = _lock;
            if (heldLock != null)
            {
                _lock = null;
                _inner.Dispose();
                heldLock.Dispose();
            }
        }
    }
}
