using System;
using System.Runtime.InteropServices;

namespace PelveNex.CorrectionEngine.Base
{
    /// <summary>
    /// Object table of the engine: a native address is the handle of an engine object, released
    /// with ReleaseObject. Here the engine objects are those of stubs/LandeZa.Engine.
    /// </summary>
    internal static class NativeMethods
    {
        internal static UInt64 AddObject(object nativeObject)
        {
            return (UInt64)GCHandle.ToIntPtr(GCHandle.Alloc(nativeObject)).ToInt64();
        }

        internal static object GetObject(UInt64 nativeAddr)
        {
            return GCHandle.FromIntPtr(new IntPtr((long)nativeAddr)).Target;
        }

        internal static void ReleaseObject(UInt64 nativeAddr)
        {
            GCHandle handle = GCHandle.FromIntPtr(new IntPtr((long)nativeAddr));
            IDisposable disposable = handle.Target as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            handle.Free();
        }

        internal static int GetObjectCount(UInt64 nativeAddr)
        {
            return nativeAddr != 0 ? 1 : 0;
        }

        internal static unsafe void* New(int size)
        {
            void* block = Marshal.AllocHGlobal(size).ToPointer();
            *((UInt64*)block) = 0;
            return block;
        }

        internal static unsafe void Delete(void* block)
        {
            Marshal.FreeHGlobal(new IntPtr(block));
        }
    }
}
