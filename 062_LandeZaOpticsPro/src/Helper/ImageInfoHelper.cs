using LandeZa.OpticsPro.Interfaces.Metadata;

namespace LandeZa.OpticsPro.Helper
{
    /// <summary>
    /// Reads the image kind from its metadata.
    /// </summary>
    internal static class ImageInfoHelper
    {
        private const PixelFormat SixteenBitSizes = PixelFormat.PixelSizeL16s | PixelFormat.PixelSizeB16s | PixelFormat.PixelSizeL16x;

        /// <summary>
        /// Whether the pixel size of the format is one of the 16-bit sizes.
        /// </summary>
        public static bool Is16BitImage(PixelFormat pixelFormat)
        {
            return (pixelFormat & SixteenBitSizes) != 0;
        }
    }
}
