using System;
using System.Runtime.InteropServices;

namespace PelveNex.Interop
{
    /// <summary>
    /// Minidump writing of dbghelp.dll (Windows only).
    /// </summary>
    public static class DbgHelp
    {
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct MiniDumpExceptionInformation
        {
            public uint ThreadId;
            public IntPtr ExceptionPointers;
            /// <summary>
            /// False when ExceptionPointers point into the calling process.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool ClientPointers;
        }

        [DllImport("dbghelp.dll", EntryPoint = "MiniDumpWriteDump", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool MiniDumpWriteDumpNative(IntPtr hProcess, uint processId, SafeHandle hFile, uint dumpType, ref MiniDumpExceptionInformation expParam, IntPtr userStreamParam, IntPtr callbackParam);

        [DllImport("dbghelp.dll", EntryPoint = "MiniDumpWriteDump", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool MiniDumpWriteDumpNative(IntPtr hProcess, uint processId, SafeHandle hFile, uint dumpType, IntPtr expParam, IntPtr userStreamParam, IntPtr callbackParam);

        /// <summary>
        /// dumpType is any enum whose values are MINIDUMP_TYPE flags.
        /// </summary>
        public static bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeHandle hFile, Enum dumpType, ref MiniDumpExceptionInformation expParam, IntPtr userStreamParam, IntPtr callbackParam)
        {
            return MiniDumpWriteDumpNative(hProcess, processId, hFile, Convert.ToUInt32(dumpType), ref expParam, userStreamParam, callbackParam);
        }

        /// <summary>
        /// Writes the dump without exception information (expParam is IntPtr.Zero).
        /// </summary>
        public static bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeHandle hFile, Enum dumpType, IntPtr expParam, IntPtr userStreamParam, IntPtr callbackParam)
        {
            return MiniDumpWriteDumpNative(hProcess, processId, hFile, Convert.ToUInt32(dumpType), expParam, userStreamParam, callbackParam);
        }
    }
}
