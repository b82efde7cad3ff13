// Stand-in for the native LandeZa image engine (LandeZa::Image): it holds the pixels of a decoded
// file as 8-bit interleaved RGB, as read by System.Drawing. No correction is applied.
namespace LandeZa
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    public sealed class Image : IDisposable
    {
        public Image(uint width, uint height, byte[] rgb, Exif exif)
        {
            Width = width;
            Height = height;
            Pixels = rgb;
            Exif = exif;
        }

        public uint Width { get; private set; }

        public uint Height { get; private set; }

        /// <summary>Interleaved RGB, 3 bytes per pixel, rows top to bottom.</summary>
        public byte[] Pixels { get; private set; }

        public Exif Exif { get; set; }

        /// <summary>
        /// Decodes a file with System.Drawing and reads its EXIF. The file is opened as a stream,
        /// as ReadSize does, so the path is resolved as every other file access resolves it.
        /// </summary>
        public static Image Load(string path, bool loadExif)
        {
            using (var stream = System.IO.File.OpenRead(path))
            using (var bitmap = new Bitmap(stream))
            {
                int w = bitmap.Width, h = bitmap.Height;
                var rgb = new byte[w * h * 3];
                var data = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try
                {
                    var row = new byte[Math.Abs(data.Stride)];
                    for (int y = 0; y < h; y++)
                    {
                        Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                        for (int x = 0; x < w; x++)
                        {
                            // GDI+ rows are BGR.
                            rgb[(y * w + x) * 3] = row[x * 3 + 2];
                            rgb[(y * w + x) * 3 + 1] = row[x * 3 + 1];
                            rgb[(y * w + x) * 3 + 2] = row[x * 3];
                        }
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }

                return new Image((uint)w, (uint)h, rgb, loadExif ? Exif.FromBitmap(bitmap) : new Exif());
            }
        }

        /// <summary>
        /// Reads only the size of a file's image (System.Drawing reads the header without
        /// decoding the pixels).
        /// </summary>
        public static void ReadSize(string path, out uint width, out uint height)
        {
            using (var stream = System.IO.File.OpenRead(path))
            using (var image = System.Drawing.Image.FromStream(stream, false, false))
            {
                width = (uint)image.Width;
                height = (uint)image.Height;
            }
        }

        /// <summary>
        /// A copy reduced by 2^scale on each side (the engine's scales), each pixel taken from the
        /// top-left pixel of its block; scale 0 is a plain copy. The EXIF is shared.
        /// </summary>
        public Image Subsample(uint scale)
        {
            return Resize(Math.Max(1u, Width >> (int)scale), Math.Max(1u, Height >> (int)scale));
        }

        /// <summary>
        /// A copy whose longer side is at most maxSide, same aspect ratio; an image already that
        /// small is copied unchanged.
        /// </summary>
        public Image Fit(uint maxSide)
        {
            uint longSide = Math.Max(Width, Height);
            if (longSide <= maxSide)
            {
                return Resize(Width, Height);
            }

            return Resize(Math.Max(1u, (uint)((ulong)Width * maxSide / longSide)), Math.Max(1u, (uint)((ulong)Height * maxSide / longSide)));
        }

        /// <summary>Nearest-pixel resampling to width by height.</summary>
        public Image Resize(uint width, uint height)
        {
            var rgb = new byte[(long)width * height * 3];
            for (uint y = 0; y < height; y++)
            {
                uint sy = (uint)((ulong)y * Height / height);
                for (uint x = 0; x < width; x++)
                {
                    uint sx = (uint)((ulong)x * Width / width);
                    Buffer.BlockCopy(Pixels, (int)(((long)sy * Width + sx) * 3), rgb, (int)(((long)y * width + x) * 3), 3);
                }
            }

            return new Image(width, height, rgb, Exif);
        }

        public void GetPixel(uint x, uint y, out byte r, out byte g, out byte b)
        {
            long i = ((long)y * Width + x) * 3;
            r = Pixels[i];
            g = Pixels[i + 1];
            b = Pixels[i + 2];
        }

        public void Dispose()
        {
            Pixels = null;
        }
    }
}
