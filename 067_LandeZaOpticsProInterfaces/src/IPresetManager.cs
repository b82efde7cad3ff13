/*
 * Provides built-in presets, including separate defaults for raw and RGB images. It picks a
 * default preset from a metadata holder and rebuilds correction settings from a stored string.
 */
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IPresetManager : ISharedModule
    {
        IPreset DefaultPreset { get; }

        IPreset NoCorrectionPreset { get; }

        IPreset DefaultPresetForRawImages { get; }

        IPreset DefaultPresetForRgbImages { get; }

        ICorrectionSettings DeserializeCorrectionSettings(string storeSettings);

        IPreset GetDefaultPresetFromMetadata(IDopMetadataHolder metadataHolder);
    }
}
