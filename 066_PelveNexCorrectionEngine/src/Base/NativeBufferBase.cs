/*
 * Owns one native object reached through m_nativePtr, a holder block whose first 8 bytes store the
 * object's address. Disposal releases that object, frees the holder and drops the GC
 * memory-pressure estimate. NativePtrRefCount reads the native count for as long as the pointer is
 * valid.
 */
using System;
using System.Runtime.ExceptionServices;

namespace PelveNex.CorrectionEngine.Base
{
    public abstract partial class NativeBufferBase : IDisposable, PelveNex.CorrectionEngine.Interfaces.Base.INativeObject, INativeEffectResource
    {
        /// <summary>
        /// The address is read out of the holder before Delete frees it. A null holder still clears
        /// the field and the size, so a second call only zeroes the size again.
        /// </summary>
        private void DisposeNativePtr()
        {
            unsafe
            {
                NativeEffectBlock * nativeRefPtr = m_nativePtr;

                if (nativeRefPtr != null)
                {
                    UInt64 nativeAddr = *((UInt64*)nativeRefPtr);
                    if (nativeAddr != 0)
                    {
                        NativeMethods.ReleaseObject(nativeAddr);
                        *((UInt64*)nativeRefPtr) = 0;
                    }

                    NativeMethods.Delete(nativeRefPtr);
                }

                m_nativePtr = null;

                EstimatedUnamanagedSize = 0;
            }
        }

        protected UInt64 EstimatedUnamanagedSize
        {
            get { return m_estimatedUnmanagedSizeBytes; }
            set
            {
                // Example: changing 4096 to 8192 removes 4096 and adds 8192, a net rise of 4096;
                // setting 0 removes everything this object reported.
                var old = m_estimatedUnmanagedSizeBytes;

                if (old > 0)
                {
                    GC.RemoveMemoryPressure((long)old);
                }

                m_estimatedUnmanagedSizeBytes = value;

                if (value > 0)
                {
                    GC.AddMemoryPressure((long)value);
                }
            }
        }

        internal int NativePtrRefCount
        {
            get
            {
                unsafe
                {
                    if (NativePtrValid)
                    {
                        return NativeMethods.GetObjectCount(((UInt64*)(m_nativePtr))[0]);
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// This returns at once if the object was already disposed. Otherwise it releases the native
        /// pointer and sets m_disposed, so a repeated Dispose() does nothing.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (m_disposed)
            {
                return;
            }

            DisposeNativePtr();

            m_disposed = true;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThrowIfDisposed();
            }
            else
            {
                // This path skips the guard and leaves m_disposed unset; a repeat is harmless
                // because the holder pointer is already null.
                DisposeNativePtr();
            }
        }

        public void Dispose()
        {
            Dispose(true);

            System.GC.SuppressFinalize(this);
        }
    }
}
