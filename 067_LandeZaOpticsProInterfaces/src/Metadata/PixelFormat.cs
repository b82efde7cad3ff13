/*
 * Flags describing pixel layout: channel-order bits sit in the low word and sample-size bits in
 * the upper word, so one value combines both; PixelTypeRGB | PixelSize8u is 0x00020010.
 */
namespace LandeZa.OpticsPro.Interfaces.Metadata {
    using System;

    [Flags]
    public enum PixelFormat {
        Undefined = 0x00000000,
        PixelTypeUnknown = 0x00000002,
        PixelTypeY = 0x00000004,
        PixelTypeYA = 0x00000008,
        PixelTypeRGB = 0x00000010,
        PixelTypeBGR = 0x00000020,
        PixelTypeRGBA = 0x00000040,
        PixelTypeBGRA = 0x00000080,
        PixelTypeARGB = 0x00000100,
        PixelTypeABGR = 0x00000200,
        PixelSizeUnknown = 0x00010000,
        PixelSize8u = 0x00020000,
        PixelSizeL16s = 0x00040000,
        PixelSizeB16s = 0x00080000,
        PixelSizeL16x = 0x00100000,
        PixelSize32f = 0x00200000
    }
}
