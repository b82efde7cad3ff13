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
        /// Same rule as the shell's StrCmpLogicalW, kept in managed code so names sort where
        /// shlwapi.dll is absent: runs of digits compare by value (a run of digits before any other
        /// text), the rest case-insensitively. Returns -1, 0 or 1.
        /// </summary>
        public static int StrCmpLogicalW(string psz1, string psz2)
        {
            if (psz1 == null || psz2 == null)
            {
                return psz1 == null ? (psz2 == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < psz1.Length && j < psz2.Length)
            {
                bool isDigit1 = char.IsDigit(psz1[i]), isDigit2 = char.IsDigit(psz2[j]);
                int end1 = i, end2 = j;
                while (end1 < psz1.Length && char.IsDigit(psz1[end1]) == isDigit1) end1++;
                while (end2 < psz2.Length && char.IsDigit(psz2[end2]) == isDigit2) end2++;

                int result;
                if (isDigit1 && isDigit2)
                {
                    // Leading zeros don't count: the longer run of significant digits is greater,
                    // else the first differing digit decides.
                    string number1 = psz1.Substring(i, end1 - i).TrimStart('0'), number2 = psz2.Substring(j, end2 - j).TrimStart('0');
                    result = number1.Length != number2.Length ? number1.Length.CompareTo(number2.Length) : string.CompareOrdinal(number1, number2);
                }
                else if (isDigit1 != isDigit2)
                {
                    result = isDigit1 ? -1 : 1;
                }
                else
                {
                    result = string.Compare(psz1.Substring(i, end1 - i), psz2.Substring(j, end2 - j), StringComparison.OrdinalIgnoreCase);
                }

                if (result != 0)
                {
                    return Math.Sign(result);
                }

                i = end1;
                j = end2;
            }

            // One name is the start of the other: the shorter comes first.
            return Math.Sign((psz1.Length - i) - (psz2.Length - j));
        }

        /// <summary>
        /// Shortens a path with an ellipsis to at most cchMax characters (terminator included).
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string pszSrc, int cchMax, int dwFlags);
    }
}
