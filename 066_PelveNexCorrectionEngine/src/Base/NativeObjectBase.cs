using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using PelveNex;

namespace PelveNex.CorrectionEngine.Base
{
    public abstract partial class NativeObjectBase : IDisposable, PelveNex.CorrectionEngine.Interfaces.Base.INativeObject, INativeMetadataResource
    {
        /// <summary>
        /// Releases the native object and then frees the block that holds its address. It can be
        /// called more than once: a null block, or a zero address, skips that release step.
        /// </summary>
        private void DisposeNativePtr()
        {
            unsafe
            {
                NativeMetadataBlock * nativeRefPtr = m_nativePtr;

                if (nativeRefPtr != null)
                {
                    // If our native pointer here is not empty, we need to delete it
                    UInt64 nativeAddr = *((UInt64*)nativeRefPtr);
                    // A zero address means the object was never set or has already been released,
                    // so ReleaseObject is not called again.
                    if (nativeAddr != 0)
                    {
                        // We should release this pointer from our custom "ReleaseObject" method
                        NativeMethods.ReleaseObject(nativeAddr);
                        
                        // This is it, we have released our core structure.
                        // We need to set our inner native memory ptr to 0 (null)
                        *((UInt64*)nativeRefPtr) = 0;
                    }

                    // We can delete our holding memory
                    NativeMethods.Delete(nativeRefPtr);
                }

                // Clearing the pointer makes later calls skip the release entirely.
                m_nativePtr = null;

                // Setting the size to 0 withdraws the memory pressure reported earlier, so the
                // GC's accounting stays balanced.
                EstimatedUnamanagedSize = 0;
            }
        }

        protected UInt64 EstimatedUnamanagedSize
        {
            get { return m_estimatedUnmanagedSizeBytes; }
            // The old amount is withdrawn before the new one is added, so only the current
            // estimate is ever reported. For example, going from 4000000 to 6000000 removes
            // 4000000 and then adds 6000000. Setting 0 only removes.
            set
            {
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
                        // -1 means there is no valid native pointer. It is not a real count.
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// This returns at once if the object was already disposed. Otherwise it releases the native
        /// pointer and marks the object as disposed, so a second Dispose() does nothing.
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
                // The finalizer path releases native memory without the disposed check, so a
                // finalizer never throws.
                DisposeNativePtr();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            
            // After an explicit dispose the finalizer is skipped, which avoids a second release.
            System.GC.SuppressFinalize(this);
        }
    }
}
