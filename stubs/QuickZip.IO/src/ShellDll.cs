// Stand-in for QuickZip.IO's ShellDll names (the Windows shell's item id lists, shell folders and
// icon extraction). Without the Windows shell there are no item id lists and no icons to extract.
using System;

namespace ShellDll
{
    /// <summary>
    /// An item id list of the shell; the caller frees it.
    /// </summary>
    public class PIDL
    {
        public PIDL(IntPtr ptr)
        {
            Ptr = ptr;
        }

        public IntPtr Ptr { get; private set; }

        public void Free()
        {
            Ptr = IntPtr.Zero;
        }
    }

    /// <summary>
    /// A shell folder (the shell's IShellFolder2 COM interface).
    /// </summary>
    public interface IShellFolder2
    {
    }

    public static class ShellApi
    {
        /// <summary>
        /// Extracts icons of a module (exe, dll or ico file) into the given handle arrays and
        /// returns how many it extracted: none without the Windows shell.
        /// </summary>
        public static uint ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phIconLarge, IntPtr[] phIconSmall, uint nIcons)
        {
            return 0;
        }
    }
}
