namespace LandeZa.OpticsPro.DopCommon
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Principal;

    using PelveNex.Logger.Extension;

    /// <summary>
    /// Helper class to manipulate files
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Backup destination file
        /// </summary>
        /// <param name="source">
        /// The source file
        /// </param>
        /// <param name="expectedDestination">
        /// The expected destination.
        /// </param>
        /// <param name="actualDestination">
        /// Real destination after move
        /// </param>
        /// <returns>
        /// True if the file has been copied
        /// </returns>
        public static bool MoveFile(string source, string expectedDestination, out string actualDestination)
        {
            // The free name is chosen from expectedDestination before its folder is created; the
            // file system can change between this check and the move.
            actualDestination = GenerateFileName(expectedDestination);

            try
            {
                // Create missing folder if needed
                if (!Directory.Exists(Path.GetDirectoryName(expectedDestination)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(expectedDestination));
                }

                File.Move(source, actualDestination);
                // The existence check after the move gives false instead of throwing if the file
                // is not at the chosen name.
                return File.Exists(actualDestination);
            }
            catch (Exception exception)
            {
                Log.Helper.DopCommon().Error(exception, "Unable to backup file {0} to {1}", source, expectedDestination);
                return false;
            }
        }

        /// <summary>
        /// Backup a file and put a suffix
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="expectedDestination">The expected destination.</param>
        /// <param name="suffix">The file suffix</param>
        /// <param name="actualDestination">Real destination after move</param>
        /// <returns>True if the file has been moved</returns>
        public static bool MoveFileWithSuffix(string filePath, string expectedDestination, string suffix, out string actualDestination)
        {
            // The suffixed name uses the source file's name and extension in the destination
            // folder: C:\in\a.jpg with suffix "bak" gives ...\a_bak.jpg.
            var npath = Path.Combine(Path.GetDirectoryName(expectedDestination), string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(filePath), suffix, Path.GetExtension(filePath)));
            return MoveFile(filePath, npath, out actualDestination);
        }

        /// <summary>
        /// Copies and generate a new destination if the file name exists
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        /// <param name="expectedDestination">
        /// The expected destination.
        /// </param>
        /// <param name="actualDestination">
        /// Real destination after copy (if success)
        /// </param>
        /// <returns>
        /// True if the copy is a success.
        /// </returns>
        public static bool CopyFile(string source, string expectedDestination, out string actualDestination)
        {
            try
            {
                actualDestination = GenerateFileName(expectedDestination);
                // Overwrite is false, so if another file takes the chosen name after the check,
                // the copy throws and false is returned.
                File.Copy(source, actualDestination, false);
                return File.Exists(actualDestination);
            }
            catch (Exception exception)
            {
                Log.Helper.DopCommon().Error(exception, "Unable to backup database '{0}", expectedDestination);
                actualDestination = null;
                return false;
            }
        }

        /// <summary>
        /// Copy a file and add a suffix
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="suffix">The suffix.</param>
        /// <param name="actualDestination">Real destination after copy</param>
        /// <returns>True if the file has been copied</returns>
        public static bool CopyFileWithSuffix(string filePath, string newPath, string suffix, out string actualDestination)
        {
            // Unlike MoveFileWithSuffix, the name comes from newPath, not from the source file.
            var npath = Path.Combine(Path.GetDirectoryName(newPath), string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(newPath), suffix, Path.GetExtension(newPath)));
            return CopyFile(filePath, npath, out actualDestination);
        }

        /// <summary>
        /// Checks the user access to a file
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="expectedRights">
        /// The expected rights.
        /// </param>
        /// <returns>
        /// True if the expected rights can be applied
        /// </returns>
        public static bool CheckAccess(WindowsIdentity user, string path, FileSystemRights expectedRights)
        {
            var fileInfo = new FileInfo(path);
            var sec = fileInfo.GetAccessControl();
            var rules = sec.GetAccessRules(true, true, typeof(SecurityIdentifier));

            // Rules count when they name the user's own SID or any group the token holds;
            // inherited and explicit rules are both included.
            var userrules = rules.Cast<AuthorizationRule>().Where(rule => user.User.Equals(rule.IdentityReference) || user.Groups.Contains(rule.IdentityReference));

            // then, check if one of these rules is a DENY (due to local policy of your box)
            FileSystemRights deny = 0;
            FileSystemRights allow = 0;
            FileSystemRights computed = 0;
            foreach (FileSystemAccessRule rule in userrules)
            {              
                if (rule.AccessControlType.Equals(AccessControlType.Deny))
                {
                    deny = deny | rule.FileSystemRights;
                }
                else if (rule.AccessControlType.Equals(AccessControlType.Allow))
                {
                    allow = allow | rule.FileSystemRights;
                }
            }

            // Any deny bit removes that right even when some rule allows it: allow Read|Write with
            // deny Write gives Read.
            computed = allow & ~deny;


            // Every expected bit must remain; a partial match returns false.
            var result = (computed & expectedRights) == expectedRights;
            if (!result)
            {
                Log.Helper.DopCommon().Debug("User: {0}, Impersonation: {1}, IsAnonymous: {2}, IsAuthenticated:{3}, IsGuest: {4}, IsSystem: {5}",
                                                    user.Name, user.ImpersonationLevel, user.IsAnonymous, user.IsAuthenticated, user.IsGuest, user.IsSystem);
                Log.Helper.DopCommon().Debug("Rights to save file {0} are not sufficient, expected: {1} - actual: {2}", path, expectedRights, computed);
                Log.Helper.DopCommon().Debug("Allow rights: {0} - Deny rights: {1}", allow, deny);
            }

            return result;
        }

        /// <summary>
        /// Generates a real filename if the input file already exists
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <returns>
        /// The new file name
        /// </returns>
        private static string GenerateFileName(string path)
        {
            var i = 1;
            var basename = path;

            while (File.Exists(path))
            {
                // Numbering keeps the original base name, so a.jpg gives a-1.jpg, a-2.jpg, not
                // a-1-2.jpg.
                path = Path.Combine(Path.GetDirectoryName(path), string.Format("{0}-{1}{2}", Path.GetFileNameWithoutExtension(basename), i++, Path.GetExtension(path)));
            }

            return path;
        }
    }
}
