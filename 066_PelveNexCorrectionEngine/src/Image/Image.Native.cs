/*
 * Wraps an engine image loaded in memory and gives it the image interface. The constructor gives
 * each wrapper a process-wide number as its NativeImage key and records it weakly in a static
 * cache under that key. Every size and pixel read goes through NativeImageObject, which throws
 * once the underlying object is gone. Save copies the tightly packed RGB pixels row by row into a
 * GDI+ bitmap. GetColorAtPoint averages the pixels inside a disc around a point.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using PelveNex.CorrectionEngine.Interfaces.Color;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;

namespace PelveNex.CorrectionEngine.Image
{
    internal partial class Image
    {
        internal static bool EnableMemoryPressure;
        /// <summary>
        /// Keyed by the counter value from the constructor, not by a real native address; weak
        /// references let wrappers be collected while still listed.
        /// </summary>
        private static Dictionary<IntPtr, WeakReference> s_imagesCache;
        private static long s_lastImageId;

        private IntPtr m_nativeImagePtr;
        private IExif m_exif;

        /// <summary>
        /// Wraps a loaded engine image and records it in the images cache under its native key.
        /// </summary>
        internal Image(LandeZa.Image nativeImage)
            : base(nativeImage)
        {
            // Interlocked keeps the key unique when images are created on several threads; the
            // first image gets 1.
            m_nativeImagePtr = new IntPtr(Interlocked.Increment(ref s_lastImageId));
            // A missing engine Exif is replaced by an empty one, so Exif is never null right after
            // construction.
            m_exif = new Metadata.Exif(nativeImage.Exif ?? new LandeZa.Exif());
            // The flag is read here, so changing it later affects only images created afterwards;
            // the estimate is the pixel byte count, for example 300 * 200 * 3 = 180000.
            if (EnableMemoryPressure)
            {
                EstimatedUnamanagedSize = (UInt64)nativeImage.Pixels.Length;
            }
            lock (s_imagesCache)
            {
                s_imagesCache[m_nativeImagePtr] = new WeakReference(this);
            }
        }

        private LandeZa.Image NativeImageObject
        {
            get
            {
                var image = (LandeZa.Image)NativeObject;
                // A null native object means the wrapper no longer has an image; the exception
                // makes any later size, pixel or save call fail loudly.
                if (image == null)
                {
                    throw new ObjectDisposedException("Image");
                }
                return image;
            }
        }

        internal LandeZa.Image NativeImageForConversion
        {
            get { return NativeImageObject; }
        }

        public IPixelFormat Format
        {
            // Always the same shared instance, which describes the 3-bytes-per-pixel layout that
            // Save and GetColorAtPoint index into.
            get { return NativePixelFormat.RGB8u; }
        }

        public IntPtr NativeImage
        {
            get { return m_nativeImagePtr; }
        }

        public uint Width
        {
            get { return NativeImageObject.Width; }
        }

        public uint Height
        {
            get { return NativeImageObject.Height; }
        }

        /// <summary>
        /// No crop is tracked, so cropped sizes equal the full sizes.
        /// </summary>
        public uint WidthCropped
        {
            get { return Width; }
        }

        public uint HeightCropped
        {
            get { return Height; }
        }

        public IExif Exif
        {
            get { return m_exif; }
            set { m_exif = value; }
        }

        /// <summary>
        /// The engine reports no colour space for the images it loads.
        /// </summary>
        public IColorSpace ColorSpace
        {
            get { return null; }
        }

        public bool Save(string path, FileFormat format, ISaveImageOptions options)
        {
            return Save(null, null, path, format, options);
        }

        /// <summary>
        /// Writes JPEG or TIFF; the preview and thumbnail are not embedded.
        /// </summary>
        public bool Save(IImage preview, IImage thumbnail, string path, FileFormat format, ISaveImageOptions options)
        {
            ImageFormat imageFormat;
            switch (format)
            {
                case FileFormat.FileFormatJPEG:
                    imageFormat = ImageFormat.Jpeg;
                    break;
                case FileFormat.FileFormatTIFF:
                    imageFormat = ImageFormat.Tiff;
                    break;
                default:
                    // Any other format returns false before the image is read or a file is
                    // touched.
                    return false;
            }

            LandeZa.Image image = NativeImageObject;
            using (var bitmap = new System.Drawing.Bitmap((int)image.Width, (int)image.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                try
                {
                    // GDI+ pads each 24-bit row to a multiple of 4 bytes, so width 5 gives 15
                    // pixel bytes and stride 16; the padding bytes stay zero because only pixel
                    // bytes are written.
                    var row = new byte[data.Stride];
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        for (int x = 0; x < bitmap.Width; x++)
                        {
                            // Source rows have no padding: pixel (x, y) starts at (y * width + x)
                            // * 3.
                            int i = (y * bitmap.Width + x) * 3;
                            // Format24bppRgb stores blue, green, red in memory, so the red and
                            // blue channels are swapped here.
                            row[x * 3] = image.Pixels[i + 2];
                            row[x * 3 + 1] = image.Pixels[i + 1];
                            row[x * 3 + 2] = image.Pixels[i];
                        }
                        Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, data.Stride);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                // Saving only after UnlockBits makes the written rows part of the bitmap; a
                // failing save throws instead of returning false.
                bitmap.Save(path, imageFormat);
            }
            return true;
        }

        /// <summary>
        /// Averages the pixels within radius of (x, y), clipped to the image; radius 0 reads one
        /// pixel. The colour is returned as stored (no colour space conversion).
        /// </summary>
        public virtual bool GetColorAtPoint(uint x, uint y, uint radius, IColorSpace targetColorSpace, out PelveNex.Color color, out uint nbPickedPixels)
        {
            color = PelveNex.Color.Transparent;
            nbPickedPixels = 0;
            LandeZa.Image image = NativeImageObject;
            if (x >= image.Width || y >= image.Height)
            {
                return false;
            }

            long r = 0, g = 0, b = 0;
            // A long keeps the squared radius from overflowing for large radii.
            long r2 = (long)radius * radius;
            // Long loop bounds let the window start at negative coordinates near the top or left
            // edge.
            for (long py = (long)y - radius; py <= (long)y + radius; py++)
            {
                for (long px = (long)x - radius; px <= (long)x + radius; px++)
                {
                    // Points outside the image or farther than radius from the centre are skipped:
                    // radius 1 takes the centre and its 4 direct neighbours, since the diagonals
                    // are at squared distance 2.
                    if (px < 0 || py < 0 || px >= image.Width || py >= image.Height
                        || (px - x) * (px - x) + (py - y) * (py - y) > r2)
                    {
                        continue;
                    }
                    byte pr, pg, pb;
                    image.GetPixel((uint)px, (uint)py, out pr, out pg, out pb);
                    r += pr;
                    g += pg;
                    b += pb;
                    nbPickedPixels++;
                }
            }

            // The centre pixel always passes the test, so the count is at least 1; integer
            // division truncates each average.
            color = PelveNex.Color.FromRgb((byte)(r / nbPickedPixels), (byte)(g / nbPickedPixels), (byte)(b / nbPickedPixels));
            return true;
        }

        /// <summary>
        /// Interleaved 8-bit RGB, the layout of the images the engine loads.
        /// </summary>
        private sealed class NativePixelFormat : IPixelFormat
        {
            internal static readonly NativePixelFormat RGB8u = new NativePixelFormat();

            public PixelType Type { get { return PixelType.PixelTypeRGB; } }
            public PixelSize Size { get { return PixelSize.PixelSize8u; } }
            public bool IsPlanar { get { return false; } }
            public bool PixelTypeIsValid { get { return true; } }
            public bool PixelSizeIsValid { get { return true; } }
            public uint ChannelCount { get { return 3; } }
            public uint SampleSize { get { return 1; } }
        }
    }
}
