using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PelveNex.Interop
{
    /// <summary>
    /// Path and string functions of the Windows shell light-weight utility library.
    /// </summary>
    public static class Shlwapi
    {
        /// <summary>
        /// Same rule as the shell's PathIsUNC, kept in managed code so URIs can be built where
        /// shlwapi.dll is absent: "\\server\share" and "\\?\UNC\server\share" are UNC, "\\?\C:\"
        /// and "C:\dir" are not.
        /// </summary>
        public static bool PathIsUNC(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith(@"\\", StringComparison.Ordinal))
            {
                return false;
            }
            if (path.StartsWith(@"\\?\", StringComparison.Ordinal))
            {
                return path.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase);
            }
            return true;
        }

        /// <summary>
        /// Compares as Explorer sorts names: digits by their value, so "a2" comes before "a10".
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);

        /// <summary>
        /// Shortens a path with an ellipsis to at most cchMax characters (terminator included).
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string pszSrc, int cchMax, int dwFlags);
    }
}
