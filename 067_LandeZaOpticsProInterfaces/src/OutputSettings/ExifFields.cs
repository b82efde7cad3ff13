/*
 * EXIF fields to keep: ColorSpace is 0x1 and AllButColorSpace is 0xFFFFFE, so All is 0xFFFFFF.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System;

    [Flags]
    public enum ExifFields {
        None = 0x0,
        ColorSpace = 0x1,
        AllButColorSpace = 0xFFFFFE,
        All = ColorSpace | AllButColorSpace,
    }
}
