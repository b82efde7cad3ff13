using System;
using System.IO;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;

namespace PelveNex.Helpers
{
    /// <summary>
    /// Folder operations. The Try methods log and return false instead of throwing.
    /// </summary>
    public class DirectoryHelper : SingletonProviderBase<DirectoryHelper>, IDirectoryHelper
    {
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public bool TryExists(string path)
        {
            try
            {
                return Directory.Exists(path);
            }
            catch (Exception exception)
            {
                Log.Helper.IO().Warn(exception, "Unable to check whether folder '{0}' exists", path);
                return false;
            }
        }

        /// <summary>
        /// True when the folder was created; false when it already existed or can't be created.
        /// </summary>
        public bool TryCreateDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    return false;
                }

                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception exception)
            {
                Log.Helper.IO().Warn(exception, "Unable to create folder '{0}'", path);
                return false;
            }
        }

        public bool TryDeleteDirectory(string path, bool recursive)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, recursive);
                }
                return true;
            }
            catch (Exception exception)
            {
                Log.Helper.IO().Warn(exception, "Unable to delete folder '{0}'", path);
                return false;
            }
        }

        /// <summary>
        /// Copies the folder's files and subfolders into destinationPath, creating it; files
        /// already there are overwritten.
        /// </summary>
        public void CopyRecursively(string sourcePath, string destinationPath)
        {
            Directory.CreateDirectory(destinationPath);
            foreach (var file in Directory.GetFiles(sourcePath))
            {
                File.Copy(file, Path.Combine(destinationPath, Path.GetFileName(file)), true);
            }
            foreach (var folder in Directory.GetDirectories(sourcePath))
            {
                CopyRecursively(folder, Path.Combine(destinationPath, Path.GetFileName(folder)));
            }
        }
    }
}
