/*
 * Checks three engine pieces that can load without WPF. Region arithmetic is traced through
 * removal, a halving shift and clipping. The AgentRunner's guards cover running with nothing
 * scheduled, a null process, cancelling and a second dispose. ImageIO.IsImageSupported must tell
 * four files apart: a real JPEG, a missing path, a text file with an image extension and a small
 * raw file.
 */
namespace PelveNex.CorrectionEngine.Tests
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using PelveNex.CorrectionEngine.Engine;
    using PelveNex.CorrectionEngine.Image;
    using Xunit;
    using Region = PelveNex.CorrectionEngine.Engine.Region;

    // Agent and Target hand out IImage (WPF members) and can't load under Mono; these tests cover
    // the runner's scheduling rules, the region arithmetic and ImageIO's support rules.
    public class EngineTests
    {
        [Fact]
        public void A_region_loses_what_is_removed_and_keeps_covered_pixels_when_shifted_down()
        {
            // Regions are built as x, y, width, height, so this covers rows 0 to 101 and the
            // removed part rows 0 to 51.
            var region = new Region(0, 0, 100, 101);
            region.Remove(new Region(0, 0, 100, 51));

            // Size counts rectangles; one is left, rows 51 to 101.
            Assert.Equal(1u, region.Size);
            Assert.Equal(Rectangle.FromLTRB(0, 51, 100, 101), region.GetRect(0));

            // Shifting right by one halves each coordinate. The top 51 goes down to 25 and the
            // bottom 101 goes up to 51, so a pixel row only half covered after halving is kept.
            region.ShiftRight(1);
            Assert.Equal(Rectangle.FromLTRB(0, 25, 50, 51), region.GetRect(0));

            // The clip region spans x 60 to 70, wholly right of the region's 0 to 50, so nothing
            // is left.
            region.Clip(new Region(60, 0, 10, 10));
            Assert.True(region.IsEmpty);
        }

        [Fact]
        public void A_runner_refuses_to_run_with_nothing_scheduled_and_a_second_dispose()
        {
            var runner = new AgentRunner();
            bool cancelling = false;
            runner.Cancelling += () => cancelling = true;

            // Run with no process scheduled throws rather than doing nothing.
            Assert.Throws<InvalidOperationException>(() => runner.Run());
            Assert.Throws<ArgumentNullException>(() => runner.ScheduleProcess(null, 0));

            // Cancel raises Cancelling before it returns, so the flag can be checked straight
            // after.
            runner.Cancel();
            Assert.True(cancelling);
            Assert.True(runner.IsCancelled);

            runner.Dispose();
            // Dispose is one-shot; a second call throws ObjectDisposedException.
            Assert.Throws<ObjectDisposedException>(() => runner.Dispose());
        }

        [Fact]
        public void IsImageSupported_tells_missing_unknown_raw_and_supported_files_apart()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ce-support-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string jpeg = Path.Combine(folder, "shot.jpg");
                using (var bitmap = new Bitmap(8, 6))
                {
                    bitmap.Save(jpeg, ImageFormat.Jpeg);
                }

                string text = Path.Combine(folder, "notes.jpg");
                // Text content behind a .jpg name is not recognized as an image and gives
                // NotChecked, not FileNotFound.
                File.WriteAllText(text, "not an image");
                string raw = Path.Combine(folder, "shot.nef");
                // A short header in a .nef file is taken as raw; with no profile for it, the
                // result is NoProfile.
                File.WriteAllBytes(raw, new byte[] { 0x49, 0x49, 0x2A, 0, 8, 0, 0, 0 });

                Assert.Equal(SupportedImageState.Supported, ImageIO.Instance.IsImageSupported(jpeg));
                Assert.Equal(SupportedImageState.FileNotFound, ImageIO.Instance.IsImageSupported(Path.Combine(folder, "gone.jpg")));
                Assert.Equal(SupportedImageState.NotChecked, ImageIO.Instance.IsImageSupported(text));
                Assert.Equal(SupportedImageState.NoProfile, ImageIO.Instance.IsImageSupported(raw));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
