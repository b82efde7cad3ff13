/*
 * Checks that ImagePatchGrid places patches on a fixed grid from the image origin and copies
 * pixels into a caller's 256 x 256, 3-byte-per-pixel buffer. A 600 x 300 PNG with one marked pixel
 * is loaded through ImageIO. A band that runs past the right edge then shows which patches are
 * valid and how their content ids differ. A 1-pixel area at (512, 256) yields one corner patch.
 * Its copy is checked pixel by pixel against a filled buffer, and again after its grid is
 * disposed.
 */
namespace PelveNex.CorrectionEngine.Tests
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using PelveNex.CorrectionEngine.Image;
    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using Xunit;

    // The viewer's tile provider cuts each processed preview into 256-pixel patches through
    // ImagePatchGrid and copies every patch into a bitmap.
    public class ImagePatchGridTests
    {
        [Fact]
        public void Patches_lie_on_a_grid_from_the_image_origin_and_copy_only_their_pixels_inside_the_image()
        {
            string path = Path.Combine(Path.GetTempPath(), "patches-" + Guid.NewGuid().ToString("N") + ".png");
            // The whole image is (10, 20, 30) except one marker at (520, 260), so a copy can show
            // both placement and channel order.
            using (var bitmap = new Bitmap(600, 300))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(System.Drawing.Color.FromArgb(10, 20, 30));
                }

                bitmap.SetPixel(520, 260, System.Drawing.Color.FromArgb(200, 100, 50));
                bitmap.Save(path, ImageFormat.Png);
            }

            // Unmanaged buffer for one 256 x 256 patch at three bytes per pixel; it is freed in
            // finally even when an assert fails.
            IntPtr buffer = Marshal.AllocHGlobal(256 * 256 * 3);
            try
            {
                // FileFormatUnknown leaves the loader to find the format from the file itself.
                using (IImage image = ImageIO.Instance.LoadFullImage(path, FileFormat.FileFormatUnknown, LoadImageOptions.AllFalse))
                {
                    // x 300 to 899 meets the columns at 256, 512 and 768; the last one is past the
                    // 600-pixel-wide image.
                    using (var grid = new ImagePatchGrid(image, new Rectangle(300, 0, 600, 10), 256))
                    {
                        IImagePatch[] patches = grid.Patches.ToArray();
                        // Patch origins are multiples of the patch size, so the band starting at x
                        // 300 gets its first patch at 256.
                        Assert.Equal(new[] { new Point(256, 0), new Point(512, 0), new Point(768, 0) }, patches.Select(p => p.PositionInFullImage));
                        Assert.Equal(new[] { true, true, false }, patches.Select(p => p.IsValid));
                        // The patch past the image has content id -1, and the two valid ones get
                        // distinct ids.
                        Assert.Equal(-1, patches[2].ContentId);
                        Assert.NotEqual(patches[0].ContentId, patches[1].ContentId);
                    }

                    IImagePatch corner;
                    using (var grid = new ImagePatchGrid(image, new Rectangle(512, 256, 1, 1), 256))
                    {
                        corner = grid.Patches.Single();
                        // Every byte is set to 0xEE first, so any byte the copy doesn't write
                        // stays visible.
                        var bytes = Enumerable.Repeat((byte)0xEE, 256 * 256 * 3).ToArray();
                        Marshal.Copy(bytes, 0, buffer, bytes.Length);

                        Assert.True(corner.CopyToPixelData(new PixelData(buffer)));
                        Marshal.Copy(buffer, bytes, 0, bytes.Length);

                        // The patch starts at (512, 256): the marked pixel sits at (8, 4), and only
                        // the 88 x 44 pixels inside the image are written.
                        Assert.Equal(new byte[] { 10, 20, 30 }, bytes.Skip(0).Take(3));
                        // Offset (4 x 256 + 8) x 3 = 3096 bytes: row 4, column 8, three bytes per
                        // pixel.
                        Assert.Equal(new byte[] { 200, 100, 50 }, bytes.Skip((4 * 256 + 8) * 3).Take(3));
                        // Column 88 is the first past the image (600 - 512), so it keeps the fill
                        // value.
                        Assert.Equal(new byte[] { 0xEE, 0xEE, 0xEE }, bytes.Skip(88 * 3).Take(3));
                        // Row 44 is the first below the image (300 - 256).
                        Assert.Equal(new byte[] { 0xEE, 0xEE, 0xEE }, bytes.Skip(44 * 256 * 3).Take(3));
                    }

                    // Once its grid is disposed, a patch taken from it is invalid and refuses to
                    // copy.
                    Assert.False(corner.IsValid);
                    Assert.False(corner.CopyToPixelData(new PixelData(buffer)));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                File.Delete(path);
            }
        }

        /// <summary>
        /// Fixed 256 x 256 target whose memory belongs to the test, not to the patch.
        /// </summary>
        private sealed class PixelData : IPixelData
        {
            public PixelData(IntPtr data)
            {
                Data = data;
            }

            public int Width => 256;

            public int Height => 256;

            public IntPtr Data { get; }
        }
    }
}
