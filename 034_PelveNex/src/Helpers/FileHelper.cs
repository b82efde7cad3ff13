using System;
using System.IO;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;

namespace PelveNex.Helpers
{
    /// <summary>
    /// File operations. Methods with an out actualDestination never overwrite unless asked: a taken
    /// name is replaced by a free one, "a.jpg" becoming "a-1.jpg", then "a-2.jpg".
    /// </summary>
    public class FileHelper : SingletonProviderBase<FileHelper>, IFileHelper
    {
        /// <summary>
        /// Win32 error codes of a file held open by another process.
        /// </summary>
        private const int ErrorSharingViolation = 32;
        private const int ErrorLockViolation = 33;

        public bool TryExists(string filePath)
        {
            try
            {
                return File.Exists(filePath);
            }
            catch (Exception exception)
            {
                Log.Helper.IO().Warn(exception, "Unable to check whether file '{0}' exists", filePath);
                return false;
            }
        }

        /// <summary>
        /// True when the file is gone afterwards, including when it never existed.
        /// </summary>
        public bool TryDeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                return true;
            }
            catch (Exception exception)
            {
                Log.Helper.IO().Warn(exception, "Unable to delete file '{0}'", filePath);
                return false;
            }
        }

        public bool TryCopyFile(string source, string destination, bool overwrite = false)
        {
            try
            {
                CreateFolderOf(destination);
                File.Copy(source, destination, overwrite);
                return true;
            }
            catch (Exception exception)
            {
                Log.Helper.IO().Warn(exception, "Unable to copy file '{0}' to '{1}'", source, destination);
                return false;
            }
        }

        /// <summary>
        /// True when filePath was written after otherFilePath, or otherFilePath does not exist.
        /// </summary>
        public bool IsFileNewer(string filePath, string otherFilePath)
        {
            if (!File.Exists(otherFilePath))
            {
                return true;
            }
            return File.GetLastWriteTimeUtc(filePath) > File.GetLastWriteTimeUtc(otherFilePath);
        }

        public bool IsFileLocked(IOException exception)
        {
            int errorCode = exception.HResult & 0xFFFF;
            return errorCode == ErrorSharingViolation || errorCode == ErrorLockViolation;
        }

        public IFileInfo GetFileInfo(string filePath)
        {
            return new FileInfoWrapper(filePath);
        }

        /// <summary>
        /// Throws on failure. With overwrite, an existing destination is deleted first.
        /// </summary>
        public void MoveFile(string source, string destination, bool overwrite)
        {
            CreateFolderOf(destination);
            if (overwrite && File.Exists(destination))
            {
                File.Delete(destination);
            }
            File.Move(source, destination);
        }

        public bool MoveFile(string source, string expectedDestination, out string actualDestination)
        {
            actualDestination = GenerateFileName(expectedDestination);
            try
            {
                CreateFolderOf(expectedDestination);
                File.Move(source, actualDestination);
                return File.Exists(actualDestination);
            }
            catch (Exception exception)
            {
                Log.Helper.IO().Error(exception, "Unable to move file '{0}' to '{1}'", source, expectedDestination);
                return false;
            }
        }

        /// <summary>
        /// The name is the source file's with "_suffix", in the destination folder: C:\in\a.jpg
        /// with suffix "bak" gives ...\a_bak.jpg.
        /// </summary>
        public bool MoveFileWithSuffix(string filePath, string expectedDestination, string suffix, out string actualDestination)
        {
            var path = Path.Combine(Path.GetDirectoryName(expectedDestination), string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(filePath), suffix, Path.GetExtension(filePath)));
            return MoveFile(filePath, path, out actualDestination);
        }

        public bool CopyFile(string source, string expectedDestination, out string actualDestination, bool overwrite = false)
        {
            try
            {
                actualDestination = overwrite ? expectedDestination : GenerateFileName(expectedDestination);
                CreateFolderOf(actualDestination);
                File.Copy(source, actualDestination, overwrite);
                return File.Exists(actualDestination);
            }
            catch (Exception exception)
            {
                Log.Helper.IO().Error(exception, "Unable to copy file '{0}' to '{1}'", source, expectedDestination);
                actualDestination = null;
                return false;
            }
        }

        /// <summary>
        /// Unlike MoveFileWithSuffix, the name comes from newPath: a.db with suffix "7" gives a_7.db.
        /// </summary>
        public bool CopyFileWithSuffix(string filePath, string newPath, string suffix, out string actualDestination, bool overwrite = false)
        {
            var path = Path.Combine(Path.GetDirectoryName(newPath), string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(newPath), suffix, Path.GetExtension(newPath)));
            return CopyFile(filePath, path, out actualDestination, overwrite);
        }

        private static string GenerateFileName(string path)
        {
            return File.Exists(path) ? UniqueNameHelper.FindUniqueFileName(path, "-{0}") : path;
        }

        private static void CreateFolderOf(string filePath)
        {
            var folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }
    }
}
