namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System;
    using System.Collections.Generic;

    [ExportModuleType]
    public interface ISidecarService : IService
    {
        /// <summary>
        /// Gets or sets a value indicating whether sidecars should be read/written when importing/exporting to file folder.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether sidecars should should automatically look for existing side car and load it.
        /// </summary>
        bool AutoLoadSidecars { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether sidecars should automatically save when updating sidecar properties.
        /// </summary>
        bool AutoSaveSidecars { get; set; }

        /// <summary>
        /// Gets the supported landeza meta extension.
        /// </summary>
        IEnumerable<string> SupportedExtensions { get; }

        /// <summary>
        /// Guids registered here are checked with IsGuidUsed, so new items can avoid reusing
        /// identifiers.
        /// </summary>
        void AddUsedGuid(Guid guid);

        void RemoveUsedGuid(Guid guid);

        bool IsGuidUsed(Guid guid);

        /// <summary>
        /// Read the Sidecar metadata for the dopfilesource
        /// </summary>
        /// <param name="fileSource">the dopfilesource</param>
        /// <returns>the sidecar for current dop's file source</returns>
        ISidecar ReadFromFileSource(IDopFileSource fileSource);

        /// <summary>
        /// Saves the sidecar for the current file path.
        /// Note: this method is called from the processing service.
        /// </summary>
        SidecarSaveStatus SaveForFileSource(IDopFileSource fileSource, ref bool promptForOverwrite);

        void Export(System.Collections.Generic.IEnumerable<IDopItem> items);

        /// <summary>
        /// Interactive variants may ask the user, unlike Export.
        /// </summary>
        void ExportInteractive(System.Collections.Generic.IEnumerable<IDopItem> dopList);

        /// <summary>
        /// overwriteDatabase true lets imported sidecar values replace those already stored.
        /// </summary>
        void ImportInteractive(IEnumerable<IDopItem> dopList, bool overwriteDatabase=false);

        bool SourceHasSidecar(IDopFileSource fileSource);

        /// <summary>
        /// Deletes the side car linked to the file source.
        /// Both Sidecar for this source or CAF if source is RAW and has one are deleted
        /// </summary>
        /// <param name="sourcePath">the full source file path</param>
        void DeleteForFileSource(string sourcePath);
    }
}
