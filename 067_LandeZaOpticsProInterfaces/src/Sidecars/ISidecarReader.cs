namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System;

    /// <summary>
    /// Reads sidecars of one extension and format Version; older formats go through
    /// ISidecarUpgrader.
    /// </summary>
    [ExportModuleType]
    public interface ISidecarReader : ISharedModule
    {
        /// <summary>
        /// Gets the version of the sidecar format.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gets the supported landeza meta extension.
        /// </summary>
        string SupportedExtension { get; }

        /// <summary>
        /// Read the Sidecar metadata for the dopfilesource
        /// </summary>
        /// <param name="fileSource">the dopfilesource</param>
        /// <returns>the sidecar for current dop's file source</returns>
        ISidecar ReadFromFileSource(IDopFileSource fileSource);

        /// <summary>
        /// Test if this source has an existing sidecar file.
        /// If the source is a CAF, this should test if a match exists for its CafId and for its filepath,
        /// because source may have moved.
        /// </summary>
        bool SidecarExists(string filePath);

        /// <summary>
        /// Deletes the side car linked to the file source.
        /// Both Sidecar for this source or CAF if source is RAW and has one are deleted
        /// </summary>
        /// <param name="sourcePath">the full source file path</param>
        void DeleteSideCar(string sourcePath);
    }
}
