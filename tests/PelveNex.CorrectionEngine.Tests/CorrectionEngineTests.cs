/*
 * Checks ImageIO's file-format rules and Exif value conversion against real files written to a
 * temporary folder. Each test instance makes its own folder and deletes it with everything in it
 * on dispose. A JPEG written through System.Drawing must be found as supported and not raw. A
 * missing path must be unsupported and make IsRawFormat throw. An empty Exif block must convert
 * stored strings to the requested type or report false.
 */
namespace PelveNex.CorrectionEngine.Tests
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using PelveNex.CorrectionEngine.Image;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;
    using PelveNex.CorrectionEngine.Metadata;
    using Xunit;

    // Classes that implement IImage (BitmapSource members) cannot load under Mono, so these tests
    // go through ImageIO's format rules and Exif, which do not touch WPF.
    public class CorrectionEngineTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance; xUnit builds a new instance for each test, so tests never
        /// share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ce-tests-" + Guid.NewGuid().ToString("N"));

        public CorrectionEngineTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive delete, so files written by a test go with the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void A_jpeg_file_is_identified_as_a_supported_non_raw_image()
        {
            string path = Path.Combine(folder, "shot.jpg");
            // A real 4 x 3 bitmap saved as JPEG, so the format is found from actual file content.
            using (var bitmap = new Bitmap(4, 3))
            {
                bitmap.Save(path, ImageFormat.Jpeg);
            }

            Assert.Equal(FileFormat.FileFormatJPEG, ImageIO.Instance.GetFileFormat(path));
            Assert.True(ImageIO.Instance.IsSupportedFile(path));
            Assert.False(ImageIO.Instance.IsRawFormat(path));
        }

        [Fact]
        public void A_missing_file_has_an_unknown_format_and_IsRawFormat_throws()
        {
            string path = Path.Combine(folder, "missing.jpg");

            Assert.False(ImageIO.Instance.IsSupportedFile(path));
            // Assert.Throws matches the exact type, so this pins a plain Exception and not a
            // subclass, and the message text is checked as it stands.
            Exception error = Assert.Throws<Exception>(() => ImageIO.Instance.IsRawFormat(path));
            Assert.Equal("Unknow file format", error.Message);
        }

        [Fact]
        public void Exif_values_convert_to_the_asked_type_or_report_false()
        {
            using (IExif exif = Exif.CreateEmpty())
            {
                // Values are stored as strings; TryGetValue converts them to the type of its out
                // parameter.
                exif[ExifKey.IsoSpeedRating] = "200";
                exif[ExifKey.Maker] = "Maker";

                int iso;
                Assert.True(exif.TryGetValue(ExifKey.IsoSpeedRating, out iso));
                Assert.Equal(200, iso);

                double notANumber;
                // A text value that is not a number gives false and leaves the out value at
                // default(double), 0.
                Assert.False(exif.TryGetValue(ExifKey.Maker, out notANumber));
                Assert.Equal(0d, notANumber);

                string missing;
                // A key never set also gives false.
                Assert.False(exif.TryGetValue(ExifKey.Model, out missing));
            }
        }
    }
}
