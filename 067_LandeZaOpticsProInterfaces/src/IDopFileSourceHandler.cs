namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;
    using System.Collections.Generic;

    /// <summary>
    /// Exported module for source entries. It moves entries from one file path to another, deletes
    /// them with an optional force flag, validates a source's volume, and lists the sources in a
    /// folder given its path and id.
    /// </summary>
    [ExportModuleType]
    public interface IDopFileSourceHandler : ISharedModule
    {
        #region Public Methods

        bool UpdateSourceEntries(string sourceFilePath, string destinationFilePath);

        void DeleteSourceEntries(IDopFileSource source, bool forceDeletion = false);

        bool ValidateVolume(IDopFileSource fileSource);

        IEnumerable<IDopSource> GetDirectorySources(string folderPath, long folderId);

        #endregion Public Methods
    }
}
