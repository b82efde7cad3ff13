namespace LandeZa.OpticsPro.DopCommon.Helpers
{
    using LandeZa.OpticsPro.Interfaces.Metadata;

    /// <summary>
    /// Reads the size and kind of an image from its catalogue metadata (pixel count, raw flag,
    /// pixel format).
    /// </summary>
    public static class ImageInfoHelper
    {
        private const double PixelsPerMegaPixel = 1000000.0;

        private const PixelFormat SixteenBitSizes = PixelFormat.PixelSizeL16s | PixelFormat.PixelSizeB16s | PixelFormat.PixelSizeL16x;

        /// <summary>
        /// The megapixels of an image whose pixel count (width * height) is imageDimensions, e.g.
        /// 6000 x 4000 = 24000000 gives 24. A raw's count is its sensor size and a decoded image's
        /// is its width times height, so neither the raw flag nor the pixel format changes it: the
        /// callers choose their raw or RGB thresholds by isRaw themselves.
        /// </summary>
        public static double GetImageMegaPixels(long imageDimensions, bool isRaw, PixelFormat pixelFormat)
        {
            return imageDimensions / PixelsPerMegaPixel;
        }

        /// <summary>
        /// Whether the pixel size of the format is one of the 16-bit sizes.
        /// </summary>
        public static bool Is16BitImage(PixelFormat pixelFormat)
        {
            return (pixelFormat & SixteenBitSizes) != 0;
        }
    }
}
