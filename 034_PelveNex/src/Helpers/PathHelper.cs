/*
 * Static helpers that check, normalize and trim path strings. IsValidFolderPath runs
 * IsValidFileName on each segment below the root, and both use regexes built once from the
 * platform's invalid character sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace PelveNex.Helpers
{
    using Uri = System.Uri; // PelveNex.Uri (a namespace) would hide System.Uri here

    public static class PathHelper
    {
        public static readonly char[] PathSeparators = {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar};

        public static string IncludeTrailingBackSlash(string path)
        {
           
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            // Only a backslash counts as a trailing separator here, so "C:\a" becomes "C:\a\".
            if (path.EndsWith(@"\"))
            {
                return path;
            }
           
            return path + @"\";
        }

        public static bool IsDirectory(string filePath)
        {
            // Works on the string alone: "C:\a\" gives an empty file name and true, while "C:\a"
            // gives false even if it names a folder.
            return Path.GetFileName(filePath)==string.Empty;
        }

        private static readonly Regex ContainsABadCharacter = new Regex("[" + Regex.Escape(new string(Path.GetInvalidFileNameChars())) + "]");

        public static bool IsValidFileName(string fileName)
        {
            return !string.IsNullOrEmpty(fileName) && !ContainsABadCharacter.IsMatch(fileName);
        }

        private static readonly Regex FolderContainsABadCharacter = new Regex("[" + Regex.Escape(new string(Path.GetInvalidPathChars())) + "]");

        public static bool IsValidFolderPath(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return false;
            }

            try
            {
                // A relative path such as "a\b" has an empty root and is rejected.
                var rootPath = Path.GetPathRoot(folderPath);
                if (string.IsNullOrEmpty(rootPath))
                {
                    return false;
                }

                // For "C:\a\b\" the root is "C:\" and this leaves "a\b"; a bare root leaves
                // nothing and fails below.
                var pathWithoutRoot = folderPath.Substring(rootPath.Length).Trim(PathSeparators);
                if (string.IsNullOrEmpty(pathWithoutRoot))
                {
                    return false;
                }

                return 
                    !FolderContainsABadCharacter.IsMatch(folderPath) && 
                    pathWithoutRoot.Split(PathSeparators).All(IsValidFileName);

            }
            catch
            {
                return false;
            }

        }

        public static string NormalizePath(string path)
        {
            // new Uri needs an absolute path; LocalPath, full path, trimming and lowercasing make
            // "C:\Dir\" and "c:/dir" both give "c:\dir".
            return Path.GetFullPath(new Uri(path).LocalPath)
                   .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                   .ToLowerInvariant();
        }

        public static string RemoveTrailingSlashes(this string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            var i = path.Length;
            // Scans back to the last non-separator, so "a\b\\" gives "a\b"; a string of separators
            // alone is returned unchanged.
            while (--i >= 0)
            {
                if (path[i] != Path.DirectorySeparatorChar && path[i] != Path.AltDirectorySeparatorChar)
                {
                    return path.Substring(0, i + 1);
                }
            }

            return path;
        }
    }
}
