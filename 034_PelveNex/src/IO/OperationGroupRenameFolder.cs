/*
 * Renames or moves one folder. PreProcessInternal validates the new path, requires the old folder
 * to exist and rejects a taken destination. ProcessInternal then runs Directory.Move, detouring
 * through a temporary name when only the letter case changes. Both steps strip trailing separators
 * first, so the checks and the move see the same paths.
 */
using System;
using System.IO;
using PelveNex.Helpers;
using PelveNex.IO.Exceptions;

namespace PelveNex.IO
{
    /// <summary>
    /// Renames (moves) one folder; its one operation goes from the old path to the new one.
    /// </summary>
    public class OperationGroupRenameFolder : OperationGroupBase
    {
        public OperationGroupRenameFolder(string oldFolderPath, string newFolderPath)
            : base(new DefaultOperationProvider(new Operation(oldFolderPath, newFolderPath)))
        {
        }

        /// <summary>
        /// The new path must be a valid folder path not taken by another folder or file; a
        /// case-only change of the same folder is allowed.
        /// </summary>
        protected internal override bool PreProcessInternal()
        {
            foreach (var operation in Operations)
            {
                // Without trimming, C:\A\ and C:\A would not compare equal, and a case-only rename
                // would be rejected as taken.
                var oldPath = PathHelper.RemoveTrailingSlashes(operation.SourceFilepath);
                var newPath = PathHelper.RemoveTrailingSlashes(operation.DestinationFilepath);
                if (!PathHelper.IsValidFolderPath(newPath))
                {
                    operation.UpdateStatus(new InvalidFolderPathException(newPath));
                    return false;
                }
                if (!Directory.Exists(oldPath))
                {
                    operation.UpdateStatus(new DirectoryNotFoundException(string.Format("The folder '{0}' does not exist", oldPath)));
                    return false;
                }
                // A destination that exists is the same folder when it matches the source ignoring
                // case, so renaming photos to Photos passes this check.
                if ((Directory.Exists(newPath) || File.Exists(newPath)) && !string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase))
                {
                    operation.UpdateStatus(new DirectoryAlreadyExistsException(newPath));
                    return false;
                }
            }
            return true;
        }

        protected internal override void ProcessInternal()
        {
            foreach (var operation in Operations)
            {
                RaiseOperationChanged(operation);
                RaiseProgressionChanged(0, null);
                try
                {
                    var oldPath = PathHelper.RemoveTrailingSlashes(operation.SourceFilepath);
                    var newPath = PathHelper.RemoveTrailingSlashes(operation.DestinationFilepath);
                    // For C:\photos to C:\Photos, the folder first moves to C:\photos. followed by
                    // a 32-digit hex GUID, then to C:\Photos.
                    if (string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // Directory.Move refuses paths that differ only by case.
                        var temporary = oldPath + "." + Guid.NewGuid().ToString("N");
                        Directory.Move(oldPath, temporary);
                        oldPath = temporary;
                    }
                    Directory.Move(oldPath, newPath);
                    operation.UpdateStatus(null);
                }
                catch (Exception ex)
                {
                    operation.UpdateStatus(ex);
                }
                // Zero bytes: a folder counts toward progress only as one finished operation.
                RaiseProgressionChanged(100, 0);
            }
        }

        /// <summary>
        /// Nothing to cancel, because the single move runs to its end.
        /// </summary>
        protected internal override void Cancel()
        {
        }
    }
}
