/*
 * Declares the logger's opaque native values: a 40-byte outer struct and an 88-byte nested data
 * struct.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace PelveNex.CorrectionEngine.Logging {
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(64)]
    internal struct InitLogger {
        // Fields
        private long nativeData;

        /// <summary>
        /// StructLayout Size makes this 88 bytes, beyond its one 8-byte field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 88)]
        [MiscellaneousBits(65)]
        [DebugInfoInPDB]
        [System.Runtime.CompilerServices.NativeCppClass]
        internal struct InitLoggerData
        {
            // Fields
            private long nativeData;
        }
    }
}
