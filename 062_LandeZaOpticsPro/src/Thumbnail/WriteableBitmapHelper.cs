namespace LandeZa.OpticsPro.Thumbnail
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Resizes the bitmaps the thumbnail loads from disk (DopInputItemThumbnail) to the thumbnail
    /// bounding size.
    /// </summary>
    internal static class WriteableBitmapHelper
    {
        /// <summary>
        /// Scales the bitmap down so that it fits in the bounding size, keeping its aspect ratio.
        /// The result is frozen, so it can be handed to the UI thread.
        /// </summary>
        public static BitmapSource ResizeBitmap(WriteableBitmap bitmap, System.Drawing.Size boundingSize)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException("bitmap");
            }

            var scale = Math.Min((double)boundingSize.Width / bitmap.PixelWidth, (double)boundingSize.Height / bitmap.PixelHeight);
            BitmapSource result = new TransformedBitmap(bitmap, new ScaleTransform(scale, scale));
            result.Freeze();
            return result;
        }
    }
}
