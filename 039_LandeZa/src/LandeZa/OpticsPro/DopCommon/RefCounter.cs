/*
 * Counts references to one disposable object and disposes it when the count drops to zero, after
 * which Reference and Increment throw. The constructor counts the creator as the first holder, so
 * each Increment must be balanced by one Decrement. Example: create gives 1 and Increment gives 2.
 * The first Decrement returns false at 1, the second disposes and returns true at 0, and a further
 * Decrement throws.
 */
using System;
using System.Threading;

namespace LandeZa.OpticsPro.DopCommon
{
    public class RefCounter<T> where T : class, IDisposable
    {
        private readonly object locker = new object();
        private readonly T refCountedObject;
        private long refCount;
        /// <summary>
        /// Set under the lock when the count reaches zero, and read without the lock by Reference.
        /// </summary>
        private bool isDisposed;

        public RefCounter(T refCountedObject)
        {
            if (refCountedObject == null)
                throw new ArgumentNullException("refCountedObject");

            this.refCountedObject = refCountedObject;
            this.Increment();
        }

        public T Reference
        {
            get
            {
                if (this.isDisposed)
                    throw new ObjectDisposedException("The reference object is already disposed");
                return this.refCountedObject;
            }
        }

        public void Increment()
        {
            lock (this.locker)
            {
                if (this.isDisposed)
                    throw new ObjectDisposedException("You cannot Increment after the referenced object has been disposed");

                Interlocked.Increment(ref this.refCount);
            }
        }

        public bool Decrement()
        {
            bool released;
            lock (this.locker)
            {
                var newCount = Interlocked.Decrement(ref this.refCount);
                released = newCount == 0L;
                if (newCount == 0L)
                {
                    this.isDisposed = true;
                    this.refCountedObject.Dispose();
                }
                else if (newCount < 0L)
                {
                    // A count below zero means Decrement ran after disposal, so the object is not
                    // disposed a second time.
                    throw new ObjectDisposedException("RefCounted object has already been disposed");
                }
            }

            // True when this call disposed the object, which tells the caller it released the last
            // reference.
            return released;
        }
    }
}
