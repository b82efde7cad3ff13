/*
 * Finds an unused name by formatting a counter starting at 1 into a pattern until a caller's check
 * accepts the result. FindUniqueFileName derives that pattern from a path by adding a slot before
 * the extension, and accepts a name that is neither reserved nor an existing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelveNex.Helpers
{
    public class UniqueNameHelper
    {

        public static string FindUniqueFileName(string path, string numberingPattern,
            IEnumerable<string> reservedFileNames = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            string directory = Path.GetDirectoryName(path);
            if (name == null || directory == null)
            {
                return null;
            }
            string basePath = Path.Combine(directory, name);

            // For "C:\d\r.txt" and " ({0})" the pattern is "C:\d\r{0}.txt", so the first candidate
            // is "C:\d\r (1).txt"; the unnumbered name is never tried.
            return FindUniqueName(basePath + "{0}" + extension, numberingPattern,
                x => (reservedFileNames == null || !reservedFileNames.Contains(x)) && !File.Exists(x));
        }

        public static string FindUniqueName(string namePattern, string numberingPattern,
            Predicate<string> validationCallback)
        {
            if (string.IsNullOrEmpty(namePattern))
            {
                throw new ArgumentNullException("namePattern");
            }
            if (string.IsNullOrEmpty(numberingPattern))
            {
                throw new ArgumentNullException("numberingPattern");
            }
            if (validationCallback == null)
            {
                throw new ArgumentNullException("validationCallback");
            }

            var i = 1;
            string uniqueName;

            // There is no upper bound; the loop ends only when the callback returns true.
            do
            {
                var suffix = string.Format(numberingPattern, i++);
                uniqueName = string.Format(namePattern, suffix);
            } while (!validationCallback(uniqueName));

            return uniqueName;
        }
    }
}
