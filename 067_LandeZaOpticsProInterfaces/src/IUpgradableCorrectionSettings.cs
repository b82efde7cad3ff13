/*
 * Defines image and settings kinds, and lets settings upgrade themselves given both kinds.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public enum ImageType { Undefined, Raw, Rgb }
    public enum SettingsType { Standard, Preset }

    public interface IUpgradableCorrectionSettings
    {
        void UpgradeSettingsIfNeeded(SettingsType type, ImageType imageType);
    }
}
