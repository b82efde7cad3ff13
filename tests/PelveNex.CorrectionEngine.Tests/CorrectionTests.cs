/*
 * Checks three correction helpers. CameraBody reads the body number from Exif and reports whether
 * the engine has calibration for it. KeystoningHelper accepts or rejects a four-point layout
 * according to the keystoning mode. ParameterConversionsHelper reads the size of a real JPEG to
 * turn a normalized manual crop into a converted copy, and reports false with a null result when
 * the file is gone.
 */
namespace PelveNex.CorrectionEngine.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using PelveNex.CorrectionEngine.Correction;
    using PelveNex.CorrectionEngine.Metadata;
    using Xunit;

    public class CorrectionTests
    {
        [Fact]
        public void A_body_the_engine_has_not_calibrated_is_not_valid_and_offers_no_white_balance_preset()
        {
            using (var exif = Exif.CreateEmpty())
            {
                // Metadata without a body number name the unknown body.
                Assert.Equal((long)BodyType.Body_Unknown, new CameraBody(exif).BodyId);

                // Setting the body type key alone gives the body its id but not calibration data,
                // so Valid stays false and the preset list is empty.
                exif[ExifKey.LandeZaBodyType] = (int)BodyType.Body_Canon5D;
                var body = new CameraBody(exif);

                Assert.Equal((long)BodyType.Body_Canon5D, body.BodyId);
                Assert.False(body.Valid);
                Assert.Empty(body.GetAllValidWhiteBalancePresets());
            }
        }

        [Fact]
        public void Keystoning_points_are_valid_only_as_uncrossed_lines_or_a_convex_rectangle()
        {
            // Points are x, y pairs in order: the square goes round its corners, while the bow tie
            // visits them crosswise so its edges cross.
            var square = new double[] { 0, 0, 10, 0, 10, 10, 0, 10 };
            var bowTie = new double[] { 0, 0, 10, 10, 10, 0, 0, 10 };
            var helper = KeystoningHelper.Instance;

            Assert.True(helper.IsPointsConfigurationValid(KeystoningMode.Rectangle, square));
            Assert.False(helper.IsPointsConfigurationValid(KeystoningMode.Rectangle, bowTie));
            // As two lines, 0-1 and 2-3 of the bow tie cross each other; those of the square don't.
            Assert.True(helper.IsPointsConfigurationValid(KeystoningMode.Parallel, square));
            Assert.False(helper.IsPointsConfigurationValid(KeystoningMode.Parallel, bowTie));
            // The first two points coincide at (1, 1), so the first line has zero length and the
            // layout is rejected.
            Assert.False(helper.IsPointsConfigurationValid(KeystoningMode.Parallel, new double[] { 1, 1, 1, 1, 5, 0, 5, 9 }));
            // The same four square points are not accepted in OctaPoints mode.
            Assert.False(helper.IsPointsConfigurationValid(KeystoningMode.OctaPoints, square));
        }

        [Fact]
        public void A_manual_crop_moves_one_pixel_towards_the_middle_and_without_an_image_is_not_converted()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ce-crop-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string jpeg = Path.Combine(folder, "shot.jpg");
                // A 20 x 100 pixel JPEG; the crop is given as normalized x, y, width, height, so
                // 0.1 and 0.5 on the 100 px side mean rows 10 to 60.
                using (var bitmap = new Bitmap(20, 100))
                {
                    bitmap.Save(jpeg, ImageFormat.Jpeg);
                }

                // Crop values come in as doubles inside an object[], as settings are read from a
                // preset.
                var settings = new Dictionary<string, object> { { "CropRect", new object[] { 0.1, 0.1, 0.5, 0.5 } }, { "CropActive", true } };
                IDictionary<string, object> converted;

                Assert.True(ParameterConversionsHelper.Instance.TryConvertManualCropFromKeystoningKeepSizeToKeystoningBoundingBox(jpeg, settings, string.Empty, out converted));

                // Top 10 px -> 11, bottom 60 px -> 59, on a 100 px high image.
                var crop = (float[])converted["CropRect"];
                // The horizontal values stay at 0.1 and 0.5 on the 20 px-wide image; the new
                // height is (59 - 11) / 100 = 0.48.
                Assert.Equal(new[] { 0.1f, 0.11f, 0.5f, 0.48f }, crop, new FloatComparer());
                Assert.Equal(true, converted["CropActive"]);
                // The converted values go into a new float[]; the input dictionary keeps its
                // object[].
                Assert.IsType<object[]>(settings["CropRect"]);

                // Without a readable image the size can't be known, so the conversion gives false
                // and a null result.
                Assert.False(ParameterConversionsHelper.Instance.TryConvertManualCropFromKeystoningKeepSizeToKeystoningBoundingBox(Path.Combine(folder, "gone.jpg"), settings, string.Empty, out converted));
                Assert.Null(converted);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Compares floats within 1e-5, since the converted crop values may differ from the
        /// literals in their last bits. The constant hash code puts all values in one bucket, so
        /// Equals alone decides.
        /// </summary>
        private class FloatComparer : IEqualityComparer<float>
        {
            public bool Equals(float x, float y) => Math.Abs(x - y) < 1e-5f;

            public int GetHashCode(float obj) => 0;
        }
    }
}
