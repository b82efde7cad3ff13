/*
 * Declares an opaque 88-byte native progress value; its single 8-byte field exposes no contents.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;


namespace PelveNex.CorrectionEngine.Synchro {
    [StructLayout(LayoutKind.Sequential, Size = 88)]
    [MiscellaneousBits(64)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [DebugInfoInPDB]
    internal struct ProgressNative
    {
        // Fields
        private long nativeData;
    }
}
