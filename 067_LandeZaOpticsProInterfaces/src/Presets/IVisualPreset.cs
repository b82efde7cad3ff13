/*
 * A preset as shown with a thumbnail: it pairs an IPreset and its names with a source and renders
 * a bitmap in a requested pixel format.
 */
namespace LandeZa.OpticsPro.Interfaces.Presets
{
    using LandeZa.OpticsPro.Interfaces.Thumbnail;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public interface IVisualPreset : IHasThumbnail
    {
        long CorrectionSettingsHash { get; }

        IDopSource DopSource { get; }

        string ItemName { get; }

        string PresetName { get; }

        IPreset Preset { get; }

        BitmapSource ProcessBitmap(PixelFormat pixelFormat);
    }
}
