using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelveNex.CorrectionEngine.Interfaces.Engine;

namespace PelveNex.CorrectionEngine.Image.Extensions
{
    /// <summary>
    /// Lets the engine copy its pixels straight into a WPF bitmap.
    /// </summary>
    public static class WriteableBitmapExtension
    {
        /// <summary>
        /// The width by height block at (left, top) of the bitmap's back buffer, as a pixel buffer
        /// for the engine (e.g. IImagePatch.CopyToPixelData). Writes lock the bitmap and mark the
        /// written block dirty, so they must run on the bitmap's thread, before it is frozen.
        /// The bitmap must be Bgra32, Pbgra32, Bgr32, Bgr24 or Rgb24.
        /// </summary>
        public static IPixelData CreatePixelData(this WriteableBitmap bitmap, uint left, uint top, uint width, uint height)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException("bitmap");
            }

            if (left + width > bitmap.PixelWidth || top + height > bitmap.PixelHeight)
            {
                throw new ArgumentOutOfRangeException("width", "The block lies outside the bitmap.");
            }

            System.Windows.Media.PixelFormat format = bitmap.Format;
            if (format != PixelFormats.Bgra32 && format != PixelFormats.Pbgra32 && format != PixelFormats.Bgr32
                && format != PixelFormats.Bgr24 && format != PixelFormats.Rgb24)
            {
                throw new NotSupportedException("Unsupported pixel format " + format);
            }

            return new WriteableBitmapPixelData(bitmap, (int)left, (int)top, (int)width, (int)height);
        }

        private sealed class WriteableBitmapPixelData : PixelDataLayout
        {
            private readonly WriteableBitmap bitmap;
            private readonly int left;
            private readonly int top;
            private readonly int width;
            private readonly int height;

            internal WriteableBitmapPixelData(WriteableBitmap bitmap, int left, int top, int width, int height)
            {
                this.bitmap = bitmap;
                this.left = left;
                this.top = top;
                this.width = width;
                this.height = height;
            }

            public override int Width
            {
                get { return width; }
            }

            public override int Height
            {
                get { return height; }
            }

            public override IntPtr Data
            {
                get { return bitmap.BackBuffer + top * bitmap.BackBufferStride + left * BytesPerPixel; }
            }

            internal override int Stride
            {
                get { return bitmap.BackBufferStride; }
            }

            internal override int BytesPerPixel
            {
                get { return bitmap.Format.BitsPerPixel / 8; }
            }

            internal override bool IsBgr
            {
                get { return bitmap.Format != PixelFormats.Rgb24; }
            }

            internal override void BeginWrite()
            {
                bitmap.Lock();
            }

            internal override void EndWrite(int writtenWidth, int writtenHeight)
            {
                if (writtenWidth > 0 && writtenHeight > 0)
                {
                    bitmap.AddDirtyRect(new Int32Rect(left, top, writtenWidth, writtenHeight));
                }

                bitmap.Unlock();
            }
        }
    }
}
