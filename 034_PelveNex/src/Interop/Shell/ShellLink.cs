using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace PelveNex.Interop.Shell
{
    /// <summary>
    /// Windows shortcut (.lnk) files, read through the shell's ShellLink COM object (Windows only).
    /// </summary>
    public static class ShellLink
    {
        /// <summary>
        /// MAX_PATH, in characters; it is the buffer size passed to GetPath.
        /// </summary>
        private const int MaxPath = 260;
        /// <summary>
        /// SLGP_RAWPATH: the path comes back unexpanded and may contain environment variables,
        /// hence the expansion below.
        /// </summary>
        private const int SlgpRawPath = 0x4;

        [ComImport]
        [Guid("00021401-0000-0000-C000-000000000046")]
        private class ShellLinkCoClass
        {
        }

        /// <summary>
        /// COM calls these members by vtable slot. Their order must match the native interface
        /// exactly; reordering or removing one calls the wrong method.
        /// </summary>
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("000214F9-0000-0000-C000-000000000046")]
        private interface IShellLinkW
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags);
            void GetIDList(out IntPtr ppidl);
            void SetIDList(IntPtr pidl);
            void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cchMaxName);
            void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
            void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);
            void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
            void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);
            void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
            void GetHotkey(out short pwHotkey);
            void SetHotkey(short wHotkey);
            void GetShowCmd(out int piShowCmd);
            void SetShowCmd(int iShowCmd);
            void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);
            void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
            void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
            void Resolve(IntPtr hwnd, int fFlags);
            void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
        }

        /// <summary>
        /// Target path of a shortcut file; empty when the shortcut has no file system target.
        /// </summary>
        public static string ResolveShortcut(string link)
        {
            var shellLink = (IShellLinkW)new ShellLinkCoClass();
            // The shortcut is loaded through IPersistFile on the same object, with mode 0 (read).
            // A failing HRESULT, as for a missing file, surfaces as an exception.
            try
            {
                ((IPersistFile)shellLink).Load(link, 0);
                var target = new StringBuilder(MaxPath);
                shellLink.GetPath(target, target.Capacity, IntPtr.Zero, SlgpRawPath);
                // Expands raw variables such as %SystemRoot% into a usable path.
                return Environment.ExpandEnvironmentVariables(target.ToString());
            }
            finally
            {
                // Released in finally so the COM object is freed even when Load throws, without
                // waiting for finalization.
                Marshal.ReleaseComObject(shellLink);
            }
        }
    }
}
