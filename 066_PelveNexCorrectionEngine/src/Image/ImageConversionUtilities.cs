using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelveNex.CorrectionEngine.Image
{
    /// <summary>
    /// Copies an engine image, or a part of it, into a WPF bitmap.
    /// </summary>
    internal static class ImageConversionUtilities
    {
        internal static BitmapSource ToBitmapSource(Image image, Rect subRegion)
        {
            return ToBitmapSource(image, subRegion, PixelFormats.Rgb24);
        }

        /// <summary>
        /// The region is clipped to the image; the copy is converted when another pixel format is
        /// asked for.
        /// </summary>
        internal static BitmapSource ToBitmapSource(Image image, Rect subRegion, System.Windows.Media.PixelFormat pixelFormat)
        {
            LandeZa.Image native = image.NativeImageForConversion;
            Rect full = new Rect(0, 0, native.Width, native.Height);
            subRegion.Intersect(full);
            if (subRegion.IsEmpty || subRegion.Width < 1 || subRegion.Height < 1)
            {
                return null;
            }

            int left = (int)subRegion.X, top = (int)subRegion.Y;
            int width = (int)subRegion.Width, height = (int)subRegion.Height;
            int stride = width * 3;
            var pixels = new byte[stride * height];
            for (int y = 0; y < height; y++)
            {
                Buffer.BlockCopy(native.Pixels, (int)(((top + y) * native.Width + left) * 3), pixels, y * stride, stride);
            }

            BitmapSource source = BitmapSource.Create(width, height, 96, 96, PixelFormats.Rgb24, null, pixels, stride);
            if (pixelFormat != PixelFormats.Rgb24)
            {
                source = new FormatConvertedBitmap(source, pixelFormat, null, 0);
            }
            source.Freeze();
            return source;
        }
    }
}
