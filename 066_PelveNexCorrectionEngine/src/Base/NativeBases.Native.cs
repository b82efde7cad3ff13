using System;
using System.Runtime.InteropServices;

// Native halves of the Native*Base wrappers (their Dispose halves are the first-commit files): each
// keeps, like NativeObjectBase, an 8-byte block holding the address of its engine object.
namespace PelveNex.CorrectionEngine.Base
{
    /// <summary>
    /// Marks a wrapper that holds a native colour space object.
    /// </summary>
    public interface INativeColorSpaceResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct NativeColorSpaceBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeResourceBase
    {
        private unsafe NativeColorSpaceBlock* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        protected unsafe NativeResourceBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeColorSpaceBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeResourceBase()
        {
        }

        ~NativeResourceBase()
        {
            Dispose(false);
        }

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

    /// <summary>
    /// Marks a wrapper that holds a native filter object.
    /// </summary>
    public interface INativeFilterResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct NativeFilterBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeHandleBase
    {
        private unsafe NativeFilterBlock* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        protected unsafe NativeHandleBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeFilterBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeHandleBase()
        {
        }

        ~NativeHandleBase()
        {
            Dispose(false);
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
    internal struct NativeHandle
    {
        private long nativeData;
    }

    public abstract partial class NativeSpanBase
    {
        private unsafe NativeHandle* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        protected unsafe NativeSpanBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeHandle*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeSpanBase()
        {
        }

        ~NativeSpanBase()
        {
            Dispose(false);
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
    internal struct NativeEffectBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeBufferBase
    {
        private unsafe NativeEffectBlock* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        protected unsafe NativeBufferBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeEffectBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeBufferBase()
        {
        }

        ~NativeBufferBase()
        {
            Dispose(false);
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
    internal struct NativeCropBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeMemoryBase
    {
        private unsafe NativeCropBlock* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        protected unsafe NativeMemoryBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeCropBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeMemoryBase()
        {
        }

        ~NativeMemoryBase()
        {
            Dispose(false);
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
    internal struct NativeCurveBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeTextureBase
    {
        private unsafe NativeCurveBlock* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        protected unsafe NativeTextureBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeCurveBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeTextureBase()
        {
        }

        ~NativeTextureBase()
        {
            Dispose(false);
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
    internal struct NativeDenoiseBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeStreamBase
    {
        private unsafe NativeDenoiseBlock* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        protected unsafe NativeStreamBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeDenoiseBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeStreamBase()
        {
        }

        ~NativeStreamBase()
        {
            Dispose(false);
        }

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

    /// <summary>
    /// Marks a wrapper that holds a native sharpen object.
    /// </summary>
    public interface INativeSharpenResource
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct NativeSharpenBlock
    {
        private long nativeData;
    }

    public abstract partial class NativeSurfaceBase
    {
        private unsafe NativeSharpenBlock* m_nativePtr;
        private UInt64 m_estimatedUnmanagedSizeBytes;
        private bool m_disposed;

        protected unsafe NativeSurfaceBase(object nativeObject)
        {
            if (nativeObject != null)
            {
                m_nativePtr = (NativeSharpenBlock*)NativeMethods.New(8);
                *((UInt64*)m_nativePtr) = NativeMethods.AddObject(nativeObject);
            }
        }

        protected NativeSurfaceBase()
        {
        }

        ~NativeSurfaceBase()
        {
            Dispose(false);
        }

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
