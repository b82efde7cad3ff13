/*
 * Creates one new folder inside an existing base folder. The constructor picks the final, possibly
 * numbered, name through GetNewFolderPath before the base class reads the single operation, so the
 * path is fixed at construction. PreProcessInternal then checks that path and the base folder.
 * ProcessInternal creates the folder and reports it as one finished operation of zero bytes.
 */
using System;
using System.IO;
using PelveNex.Helpers;
using PelveNex.IO.Exceptions;

namespace PelveNex.IO
{
    /// <summary>
    /// Creates one folder in a base folder. When the desired name is taken the folder is numbered:
    /// "New" becomes "New (1)", then "New (2)"... Its one operation goes from the base folder to
    /// the folder created.
    /// </summary>
    public class OperationGroupCreateFolder : OperationGroupBase
    {
        /// <summary>
        /// The free name is looked up here, at construction, not when the group runs. If that path
        /// gets created before Process, Directory.CreateDirectory finds it already there and
        /// returns without error.
        /// </summary>
        public OperationGroupCreateFolder(string baseFolderPath, string desiredNewFolderName)
            : base(new DefaultOperationProvider(new Operation(baseFolderPath, GetNewFolderPath(baseFolderPath, desiredNewFolderName))))
        {
        }

        /// <summary>
        /// Stops at the first failed check. The base PreProcess then marks any operation still
        /// without a status as not executed.
        /// </summary>
        protected internal override bool PreProcessInternal()
        {
            foreach (var operation in Operations)
            {
                if (!PathHelper.IsValidFolderPath(operation.DestinationFilepath))
                {
                    operation.UpdateStatus(new InvalidFolderPathException(operation.DestinationFilepath));
                    return false;
                }
                if (!Directory.Exists(operation.SourceFilepath))
                {
                    operation.UpdateStatus(new DirectoryNotFoundException(string.Format("The folder '{0}' does not exist", operation.SourceFilepath)));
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
                    Directory.CreateDirectory(operation.DestinationFilepath);
                    operation.UpdateStatus(null);
                }
                catch (Exception ex)
                {
                    operation.UpdateStatus(ex);
                }
                // Zero bytes still has a value, so the run counts this operation as done and
                // advances the percentage by operation count.
                RaiseProgressionChanged(100, 0);
            }
        }

        /// <summary>
        /// Nothing to cancel, because the one create call can't be interrupted.
        /// </summary>
        protected internal override void Cancel()
        {
        }

        private static string GetNewFolderPath(string baseFolderPath, string desiredNewFolderName)
        {
            if (baseFolderPath == null)
            {
                throw new ArgumentNullException("baseFolderPath");
            }
            if (string.IsNullOrEmpty(desiredNewFolderName))
            {
                throw new ArgumentNullException("desiredNewFolderName");
            }
            var path = Path.Combine(baseFolderPath, desiredNewFolderName);
            if (!Directory.Exists(path) && !File.Exists(path))
            {
                return path;
            }
            // Braces in the path are doubled so that, read as a format string, only the appended
            // {0} is a placeholder. For base C:\Photos and name New, with New taken, the pattern
            // is C:\Photos\New{0} with the suffix " ({0})".
            return UniqueNameHelper.FindUniqueName(path.Replace("{", "{{").Replace("}", "}}") + "{0}", " ({0})",
                x => !Directory.Exists(x) && !File.Exists(x));
        }
    }
}
