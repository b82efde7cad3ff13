using System;
using System.Runtime.InteropServices;

namespace PelveNex.Interop.Shell
{
    /// <summary>
    /// Copy, move, rename or delete files through the Windows shell (SHFileOperation), which can
    /// send deleted items to the Recycle Bin.
    /// </summary>
    public class ShellFileOperation
    {
        public enum FileOperations : uint
        {
            FO_MOVE = 0x0001,
            FO_COPY = 0x0002,
            FO_DELETE = 0x0003,
            FO_RENAME = 0x0004,
        }

        [Flags]
        public enum ShellFileOperationFlags : ushort
        {
            FOF_MULTIDESTFILES = 0x0001,
            FOF_CONFIRMMOUSE = 0x0002,
            FOF_SILENT = 0x0004,
            FOF_RENAMEONCOLLISION = 0x0008,
            FOF_NOCONFIRMATION = 0x0010,
            FOF_WANTMAPPINGHANDLE = 0x0020,
            FOF_ALLOWUNDO = 0x0040,
            FOF_FILESONLY = 0x0080,
            FOF_SIMPLEPROGRESS = 0x0100,
            FOF_NOCONFIRMMKDIR = 0x0200,
            FOF_NOERRORUI = 0x0400,
            FOF_NOCOPYSECURITYATTRIBS = 0x0800,
            FOF_NORECURSION = 0x1000,
            FOF_NO_CONNECTED_ELEMENTS = 0x2000,
            FOF_WANTNUKEWARNING = 0x4000,
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public FileOperations wFunc;
            public string pFrom;
            public string pTo;
            public ShellFileOperationFlags fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        public ShellFileOperation()
        {
            Operation = FileOperations.FO_COPY;
            OperationFlags = ShellFileOperationFlags.FOF_ALLOWUNDO;
        }

        public FileOperations Operation { get; set; }

        public ShellFileOperationFlags OperationFlags { get; set; }

        public IntPtr OwnerWindow { get; set; }

        public string[] SourceFiles { get; set; }

        public string[] DestFiles { get; set; }

        /// <summary>
        /// Runs the operation; result gets the shell's error code. False when it failed or the user
        /// aborted it.
        /// </summary>
        public bool DoOperation(ref int result)
        {
            var operation = new SHFILEOPSTRUCT
            {
                hwnd = OwnerWindow,
                wFunc = Operation,
                // The shell reads lists of paths, each ending with a null, the list with a second.
                pFrom = ToShellList(SourceFiles),
                pTo = ToShellList(DestFiles),
                fFlags = OperationFlags,
            };

            result = SHFileOperation(ref operation);
            return result == 0 && !operation.fAnyOperationsAborted;
        }

        private static string ToShellList(string[] paths)
        {
            if (paths == null || paths.Length == 0)
            {
                return null;
            }
            return string.Join("\0", paths) + "\0\0";
        }
    }
}
