using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Image;

namespace PelveNex.CorrectionEngine.Image
{
    /// <summary>
    /// Cuts an engine image into square patches of sideSize pixels, aligned on a grid that starts at
    /// the image's top-left corner, and keeps the patches that meet the region (in the image's
    /// pixels, e.g. a preview region already divided by its scale). A patch lying outside the
    /// image has no content: ContentId -1 and not valid. Disposing the grid releases the image, and
    /// its patches are then no longer valid.
    /// </summary>
    public class ImagePatchGrid : IDisposable
    {
        private readonly List<ImagePatch> patches = new List<ImagePatch>();
        private Image image;

        public ImagePatchGrid(IImage image, Rectangle region, int sideSize)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            if (sideSize <= 0)
            {
                throw new ArgumentOutOfRangeException("sideSize");
            }

            this.image = image as Image;
            if (this.image == null)
            {
                throw new ArgumentException("The image is not an engine image.", "image");
            }

            if (region.Width <= 0 || region.Height <= 0)
            {
                return;
            }

            // Grid cells meeting the region, e.g. region (300, 0, 300, 10) with side 256 gives the
            // columns 1 and 2 (x 256 and 512) of row 0.
            int columns = (int)((image.Width + sideSize - 1) / sideSize);
            int firstColumn = FloorDiv(region.Left, sideSize), lastColumn = FloorDiv(region.Right - 1, sideSize);
            int firstRow = FloorDiv(region.Top, sideSize), lastRow = FloorDiv(region.Bottom - 1, sideSize);
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    bool inImage = column >= 0 && row >= 0 && column < columns && (long)row * sideSize < image.Height;
                    // The id names the image and the cell, so a new image gives new ids.
                    long contentId = inImage ? (image.NativeImage.ToInt64() << 32) | (uint)(row * columns + column) : -1;
                    patches.Add(new ImagePatch(this, new Point(column * sideSize, row * sideSize), sideSize, contentId));
                }
            }
        }

        public IEnumerable<IImagePatch> Patches
        {
            get { return patches; }
        }

        public void Dispose()
        {
            image = null;
        }

        private static int FloorDiv(int value, int divisor)
        {
            return value >= 0 ? value / divisor : -((divisor - 1 - value) / divisor);
        }

        /// <summary>
        /// Copies the patch's pixels that lie in the image into the buffer (rows of
        /// BitmapPixelData's layout, else the engine's 8-bit RGB with Width * 3 bytes a row); the
        /// rest of the buffer is left as it is.
        /// </summary>
        private bool CopyToPixelData(ImagePatch patch, IPixelData pixelData)
        {
            Image source = image;
            if (source == null || patch.ContentId == -1 || pixelData == null || pixelData.Data == IntPtr.Zero)
            {
                return false;
            }

            var layout = pixelData as PixelDataLayout;
            int bytesPerPixel = layout != null ? layout.BytesPerPixel : 3;
            int stride = layout != null ? layout.Stride : pixelData.Width * 3;
            bool bgr = layout != null && layout.IsBgr;

            try
            {
                LandeZa.Image native = source.NativeImageForConversion;
                int width = (int)Math.Min(Math.Min(patch.SideSize, pixelData.Width), native.Width - patch.PositionInFullImage.X);
                int height = (int)Math.Min(Math.Min(patch.SideSize, pixelData.Height), native.Height - patch.PositionInFullImage.Y);
                var row = new byte[width * bytesPerPixel];
                if (layout != null)
                {
                    layout.BeginWrite();
                }

                try
                {
                    for (int y = 0; y < height; y++)
                    {
                        long offset = ((patch.PositionInFullImage.Y + y) * native.Width + patch.PositionInFullImage.X) * 3;
                        for (int x = 0; x < width; x++)
                        {
                            int i = x * bytesPerPixel;
                            row[i] = native.Pixels[offset + x * 3 + (bgr ? 2 : 0)];
                            row[i + 1] = native.Pixels[offset + x * 3 + 1];
                            row[i + 2] = native.Pixels[offset + x * 3 + (bgr ? 0 : 2)];
                            if (bytesPerPixel == 4)
                            {
                                row[i + 3] = 255;
                            }
                        }

                        Marshal.Copy(row, 0, pixelData.Data + y * stride, row.Length);
                    }
                }
                finally
                {
                    if (layout != null)
                    {
                        layout.EndWrite(width, height);
                    }
                }

                return true;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        private sealed class ImagePatch : IImagePatch
        {
            private readonly ImagePatchGrid grid;

            internal ImagePatch(ImagePatchGrid grid, Point position, int sideSize, long contentId)
            {
                this.grid = grid;
                PositionInFullImage = position;
                SideSize = sideSize;
                ContentId = contentId;
            }

            public Point PositionInFullImage { get; private set; }

            public bool IsValid
            {
                get { return ContentId != -1 && grid.image != null; }
            }

            public int SideSize { get; private set; }

            public long ContentId { get; private set; }

            public bool CopyToPixelData(IPixelData pixelData)
            {
                return grid.CopyToPixelData(this, pixelData);
            }
        }
    }

    /// <summary>
    /// A pixel buffer that tells its row layout (Stride bytes a row, 3 or 4 bytes a pixel, RGB or
    /// BGR order; a fourth byte is alpha, written opaque) and brackets the writes into it.
    /// </summary>
    internal abstract class PixelDataLayout : IPixelData
    {
        public abstract int Width { get; }

        public abstract int Height { get; }

        public abstract IntPtr Data { get; }

        internal abstract int Stride { get; }

        internal abstract int BytesPerPixel { get; }

        internal abstract bool IsBgr { get; }

        internal abstract void BeginWrite();

        internal abstract void EndWrite(int width, int height);
    }
}
