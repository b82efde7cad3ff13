/*
 * Declares opaque value types mirroring native C++ standard-library classes. Each type's size
 * comes from StructLayout Size, not from its one private field, so its managed size matches the
 * native object's size. The sizes are 4, 16, 8, 16 and 24 bytes. None exposes members.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct _Bool_struct
    {
        /// <summary>
        /// Here the field and the declared size agree at 4 bytes.
        /// </summary>
        private int nativeData;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct _Exception_ptr
    {
        private long nativeData;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(64)]
    internal struct _Mutex
    {
        private long nativeData;
    }
}

namespace std.tr1
{
    /// <summary>
    /// This reference-count base is 16 bytes, twice its field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    internal struct _Ref_count_base
    {
        private long nativeData;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [DebugInfoInPDB]
    [System.Runtime.CompilerServices.NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct bad_weak_ptr
    {
        private long nativeData;
    }
}
