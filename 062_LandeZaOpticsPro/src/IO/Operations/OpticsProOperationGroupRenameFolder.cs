/*
 * Folder-rename operation group that refuses a rename to the same path and, after success, renames
 * the folder in the database.
 */
using System;
using LandeZa.OpticsPro.DataModels.Handlers;
using PelveNex.Helpers;
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO.Operations
{
    public class OpticsProOperationGroupRenameFolder : OperationGroupRenameFolder
    {
        public OpticsProOperationGroupRenameFolder(string oldFolderPath, string newFolderPath)
            : base(oldFolderPath, newFolderPath)
        {
            // The comparison is case-sensitive, so a rename that changes only letter case passes.
            // The base constructor has already run by the time this throws.
            if (String.Compare(oldFolderPath, newFolderPath, StringComparison.InvariantCulture) == 0)
                throw new ArgumentException("folder old and new names are identical");
        }

        protected override void OperationGroupSucceeded()
        {
            base.OperationGroupSucceeded();

            // Database names are updated only after the whole group succeeds, mapping each
            // operation's source path to its destination path.
            foreach (var operation in Operations)
                UpdateFoldersDatabaseEntries(operation);
        }

        private static void UpdateFoldersDatabaseEntries(Operation operation)
        {
            // Update database
            DopFolderHandler.Instance.UpdateNameInDatabase(operation.SourceFilepath, operation.DestinationFilepath);
        }
    }
}
