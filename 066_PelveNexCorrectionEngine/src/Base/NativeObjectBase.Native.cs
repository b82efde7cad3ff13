using System;
using System.Runtime.InteropServices;

namespace PelveNex.CorrectionEngine.Base
{
    /// <summary>
    /// Marks a wrapper that holds a native metadata object.
    /// </summary>
    public interface INativeMetadataResource
    {
    }

    /// <summary>
    /// The 8-byte block a wrapper keeps: it holds the address of the native object.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct NativeMetadataBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeObjectBase
    {
        private unsafe NativeMetadataBlock* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        /// <summary>
        /// Takes the native object: its address is kept in a new holding block.
        /// </summary>
        protected unsafe NativeObjectBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeMetadataBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeObjectBase()
        {
        }

        /// <summary>
        /// Gives a wrapper built without a native object its native object.
        /// </summary>
        protected unsafe void AttachNativeObject(object nativeObject)
        {
            if (m_nativePtr == null)
            {
                m_nativePtr = (NativeMetadataBlock*)NativeMethods.New(8);
            }
            *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
        }

        ~NativeObjectBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// The native object behind this wrapper, or null once released.
        /// </summary>
        protected unsafe object NativeObject
        {
            get { return NativePtrValid ? NativeMethods.GetObject(*((UInt64*)m_nativePtr)) : null; }
        }

        public unsafe bool NativePtrValid
        {
            get { return m_nativePtr != null && *((UInt64*)m_nativePtr) != 0; }
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }
}
