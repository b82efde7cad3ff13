/*
 * Removes leftover files from the current user's temp folder that match a fixed set of name
 * patterns, including installer packages and executables whose names contain OpticsPro. Errors are
 * swallowed at both levels. A locked file or an unreadable folder never stops the remaining files
 * or patterns, and nothing is reported to the caller.
 */
using System.IO;

namespace LandeZa.OpticsPro
{
    public class FileCleaner
    {
        public static void DeleteAllTempFilesInTempFolderForCurrentUser()
        {
            string sTempFolder = Path.GetTempPath();
            if (!Directory.Exists(sTempFolder))
                return;

            DeleteAllFilesInFolderMatchingPattern(sTempFolder, "PIL*.tmp");//created by pil
            DeleteAllFilesInFolderMatchingPattern(sTempFolder, "PTM*.tmp");//created by pil
            DeleteAllFilesInFolderMatchingPattern(sTempFolder, "t15*.tmp");//created by ?j2k?
            DeleteAllFilesInFolderMatchingPattern(sTempFolder, "*OpticsPro*.msi");
            DeleteAllFilesInFolderMatchingPattern(sTempFolder, "*OpticsPro*.exe");
        }
        private static void DeleteAllFilesInFolderMatchingPattern(string folder, string pattern)
        {
            try
            {
                // Only the top level of the temp folder is searched; subfolders are left
                // untouched.
                string[] files = Directory.GetFiles(folder, pattern, SearchOption.TopDirectoryOnly);
                if (files == null || files.Length == 0)
                    return;

                foreach (string sFile in files)
                {
                    try
                    {
                        System.IO.File.Delete(sFile);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

        }
    }
}
