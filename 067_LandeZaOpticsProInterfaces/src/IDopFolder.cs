namespace LandeZa.OpticsPro.Interfaces
{
    using System;

    /// <summary>
    /// Folder record with a numeric id, settable name and modification date, full path, and a way
    /// to get its volume.
    /// </summary>
    public interface IDopFolder
    {
        #region Properties

        long Id { get; }

        /// <summary>
        /// Nullable, so a folder can have no parent id.
        /// </summary>
        long? ParentFolderId { get; }

        string Name { get; set; }

        DateTime ModificationDate { get; set; }

        string FullPath { get; }

        #endregion Properties


        #region Public Methods

        IDopVolume GetVolume();

        #endregion Public Methods
    }
}
