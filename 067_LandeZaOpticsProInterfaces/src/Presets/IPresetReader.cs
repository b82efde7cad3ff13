/*
 * Exportable reader that builds an IPreset from a file path or an open StreamReader, for one
 * extension.
 */
namespace LandeZa.OpticsPro.Interfaces.Presets
{
    using System.IO;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IPresetReader : ISharedModule
    {
        string SupportedExtension { get; }

        IPreset ReadFromFilePath(string filePath);

        IPreset ReadFromStream(StreamReader stream);
    }
}
