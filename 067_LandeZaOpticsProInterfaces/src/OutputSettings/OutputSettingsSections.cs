/*
 * Flags selecting sections of the output settings. Each section is a separate bit, so All is their
 * union, 0x1FF, and Format | Quality is 0x3.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System;

    [Flags]
    public enum OutputSettingsSections {
        None = 0x0,
        Format = 0x1,
        Quality = 0x2,
        DestinationPath = 0x4,
        Suffix = 0x8,
        Resolution = 0x010,
        Resize = 0x020,
        IccProfiles = 0x40,
        ExifRemoval = 0x80,
        Watermark = 0x100,
        All = Format | Quality | DestinationPath | Suffix | Resolution | Resize | IccProfiles | ExifRemoval | Watermark
    }
}
