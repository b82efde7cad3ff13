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
    public struct NativeMetadataBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeObjectBase : NativeHolder<NativeMetadataBlock>
    {
        /// <summary>
        /// Takes the native object: its address is kept in a new holding block.
        /// </summary>
        protected NativeObjectBase(object nativeObject) : base(nativeObject)
        {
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

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }
}
