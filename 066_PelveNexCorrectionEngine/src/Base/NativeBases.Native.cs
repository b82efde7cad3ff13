using System;
using System.Runtime.InteropServices;

// Native halves of the Native*Base wrappers (their Dispose halves are the first-commit files): each
// keeps, like NativeObjectBase, an 8-byte block holding the address of its engine object; what they
// share is NativeHolder<TBlock>.
namespace PelveNex.CorrectionEngine.Base
{
    /// <summary>
    /// The block of type TBlock a wrapper keeps, holding the address of its engine object, and what
    /// the wrapper reads through it.
    /// </summary>
    public abstract class NativeHolder<TBlock> where TBlock : unmanaged
    {
        protected unsafe TBlock* m_nativePtr;
        protected UInt64 m_estimatedUnmanagedSizeBytes;
        protected bool m_disposed;

        protected unsafe NativeHolder(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (TBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeHolder()
        {
        }

        protected unsafe object NativeObject
        {
            get { return NativePtrValid ? NativeMethods.GetObject(*((UInt64*)m_nativePtr)) : null; }
        }

        public unsafe bool NativePtrValid
        {
            get { return m_nativePtr != null && *((UInt64*)m_nativePtr) != 0; }
        }

        /// <summary>
        /// The address of the engine filter, as the agent takes it; zero once released.
        /// </summary>
        public unsafe IntPtr NativeFilter
        {
            get { return NativePtrValid ? new IntPtr((long)*((UInt64*)m_nativePtr)) : IntPtr.Zero; }
        }
    }

    /// <summary>
    /// Marks a wrapper that holds a native colour space object.
    /// </summary>
    public interface INativeColorSpaceResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeColorSpaceBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeResourceBase : NativeHolder<NativeColorSpaceBlock>
    {
        protected NativeResourceBase(object nativeObject) : base(nativeObject)
        {
        }

        protected NativeResourceBase()
        {
        }

        ~NativeResourceBase()
        {
            Dispose(false);
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }

    /// <summary>
    /// Marks a wrapper that holds a native filter object.
    /// </summary>
    public interface INativeFilterResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeFilterBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeHandleBase : NativeHolder<NativeFilterBlock>
    {
        protected NativeHandleBase(object nativeObject) : base(nativeObject)
        {
        }

        protected NativeHandleBase()
        {
        }

        ~NativeHandleBase()
        {
            Dispose(false);
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }

    /// <summary>
    /// Marks a wrapper that holds a native override filter object.
    /// </summary>
    public interface INativeRotateResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeHandle
    {
        private long nativeData;
    }

    public abstract partial class NativeSpanBase : NativeHolder<NativeHandle>
    {
        protected NativeSpanBase(object nativeObject) : base(nativeObject)
        {
        }

        protected NativeSpanBase()
        {
        }

        ~NativeSpanBase()
        {
            Dispose(false);
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }

    /// <summary>
    /// Marks a wrapper that holds a native effect object.
    /// </summary>
    public interface INativeEffectResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeEffectBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeBufferBase : NativeHolder<NativeEffectBlock>
    {
        protected NativeBufferBase(object nativeObject) : base(nativeObject)
        {
        }

        protected NativeBufferBase()
        {
        }

        ~NativeBufferBase()
        {
            Dispose(false);
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }

    /// <summary>
    /// Marks a wrapper that holds a native crop object.
    /// </summary>
    public interface INativeCropResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeCropBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeMemoryBase : NativeHolder<NativeCropBlock>
    {
        protected NativeMemoryBase(object nativeObject) : base(nativeObject)
        {
        }

        protected NativeMemoryBase()
        {
        }

        ~NativeMemoryBase()
        {
            Dispose(false);
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }

    /// <summary>
    /// Marks a wrapper that holds a native curve object.
    /// </summary>
    public interface INativeCurveResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeCurveBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeTextureBase : NativeHolder<NativeCurveBlock>
    {
        protected NativeTextureBase(object nativeObject) : base(nativeObject)
        {
        }

        protected NativeTextureBase()
        {
        }

        ~NativeTextureBase()
        {
            Dispose(false);
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }

    /// <summary>
    /// Marks a wrapper that holds a native denoise object.
    /// </summary>
    public interface INativeDenoiseResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeDenoiseBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeStreamBase : NativeHolder<NativeDenoiseBlock>
    {
        protected NativeStreamBase(object nativeObject) : base(nativeObject)
        {
        }

        protected NativeStreamBase()
        {
        }

        ~NativeStreamBase()
        {
            Dispose(false);
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }

    /// <summary>
    /// Marks a wrapper that holds a native sharpen object.
    /// </summary>
    public interface INativeSharpenResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeSharpenBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeSurfaceBase : NativeHolder<NativeSharpenBlock>
    {
        protected NativeSurfaceBase(object nativeObject) : base(nativeObject)
        {
        }

        protected NativeSurfaceBase()
        {
        }

        ~NativeSurfaceBase()
        {
            Dispose(false);
        }

        int PelveNex.CorrectionEngine.Interfaces.Base.INativeObject.NativePtrRefCount
        {
            get { return NativePtrRefCount; }
        }
    }
}
