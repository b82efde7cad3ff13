/*
 * Service contract for the preset library: it lists presets, reads, imports and saves preset
 * files, removes folders, and raises PresetsChanged when the set changes.
 */
namespace LandeZa.OpticsPro.Interfaces.Presets
{
    using System;
    using System.Collections.Generic;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IPresetService : IService
    {
        event Action PresetsChanged;

        IEnumerable<IPreset> Presets { get; }

        string AllUserPresetFolderPath { get; }

        IPreset NoCorrection { get; }

        IPreset ReadFromFile(string filePath);

        /// <summary>
        /// Returns whether the import succeeded; destinationFilePath receives the resulting path in
        /// the destination folder.
        /// </summary>
        bool ImportPreset(string sourceFilePath, string destinationFolder, out string destinationFilePath);

        string[] ImportPresets(string[] sourceFilePaths, string destinationFolder);

        bool SavePreset(ICorrectionSettings settings, string fileName);

        string GetRelativePresetFilePathWithoutExtension(IPreset preset);

        IList<string> GetSupportedExtensions();

        bool RemoveFolder(string folderPath);
    }
}
