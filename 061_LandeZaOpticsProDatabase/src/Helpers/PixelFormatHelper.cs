/*
 * Maps the correction engine's image format to the catalogue's PixelFormat by turning the pixel
 * type and the masked sample size into one flag each and OR-ing the two. A null image or a null
 * format gives Undefined; an unmapped type or size gives only that half's Unknown flag, so the
 * other half is still kept.
 */
using PelveNex.CorrectionEngine.Interfaces.Image;
using PixelFormat = LandeZa.OpticsPro.Interfaces.Metadata.PixelFormat;

namespace LandeZa.OpticsPro.Database
{
    /// <summary>
    /// The pixel format stored in the catalogue: the engine's pixel type and sample size, each
    /// turned into its flag of PixelFormat (one type bit combined with one size bit).
    /// </summary>
    internal static class PixelFormatHelper
    {
        public static PixelFormat GetPixelFormat(IImage image)
        {
            if (image == null || image.Format == null)
            {
                return PixelFormat.Undefined;
            }

            // E.g. an image of type PixelTypeRGB and size PixelSize8u yields
            // PixelFormat.PixelTypeRGB | PixelFormat.PixelSize8u.
            return GetPixelType(image.Format.Type) | GetPixelSize(image.Format.Size);
        }

        private static PixelFormat GetPixelType(PixelType type)
        {
            switch (type)
            {
                case PixelType.PixelTypeY: return PixelFormat.PixelTypeY;
                case PixelType.PixelTypeYA: return PixelFormat.PixelTypeYA;
                case PixelType.PixelTypeRGB: return PixelFormat.PixelTypeRGB;
                case PixelType.PixelTypeBGR: return PixelFormat.PixelTypeBGR;
                case PixelType.PixelTypeRGBA: return PixelFormat.PixelTypeRGBA;
                case PixelType.PixelTypeBGRA: return PixelFormat.PixelTypeBGRA;
                case PixelType.PixelTypeARGB: return PixelFormat.PixelTypeARGB;
                case PixelType.PixelTypeABGR: return PixelFormat.PixelTypeABGR;
                default: return PixelFormat.PixelTypeUnknown;
            }
        }

        private static PixelFormat GetPixelSize(PixelSize size)
        {
            // Masking with PixelSizeMask drops the bits outside the size field before matching, so
            // a size value that carries extra flags still finds its case.
            switch (size & PixelSize.PixelSizeMask)
            {
                case PixelSize.PixelSize8u: return PixelFormat.PixelSize8u;
                case PixelSize.PixelSizeL16s: return PixelFormat.PixelSizeL16s;
                case PixelSize.PixelSizeB16s: return PixelFormat.PixelSizeB16s;
                case PixelSize.PixelSizeL16x: return PixelFormat.PixelSizeL16x;
                case PixelSize.PixelSize32f: return PixelFormat.PixelSize32f;
                default: return PixelFormat.PixelSizeUnknown;
            }
        }
    }
}
