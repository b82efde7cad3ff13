/*
 * Tests the red-eye correction part through the shared palette test host, with no Windows objects.
 * The first test feeds engine feedback into the palette view model and then changes the locate
 * mode through the controller. The second test writes regions and pupils through the controller
 * and reads them back. The view model type is looked up by name, so its properties are read by
 * reflection. Point and Region build the dictionary shape that both the engine feedback and the
 * stored settings use for a region.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces.Preview;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.Common.ViewModel;
using Xunit;

namespace Solvanex.Correction.RedEyes.Tests
{
    public class RedEyesTests
    {
        /// <summary>
        /// The host is started with the red-eye correction as the only listed export.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(IRedEyesCorrection).Assembly.GetType("Solvanex.Correction.RedEyes.RedEyesCorrection"));

        /// <summary>
        /// The x and y values go into the dictionary boxed as double, which is the form the stored
        /// settings compare against.
        /// </summary>
        private static Dictionary<string, object> Point(double x, double y) => new Dictionary<string, object> { { "x", x }, { "y", y } };

        /// <summary>
        /// Builds a square 0.02 wide, with its corners in the order top-left, top-right,
        /// bottom-right, bottom-left. For example, Region("Detected0", 0.3, 0.4) has P1 at (0.3,
        /// 0.4) and P3 at (0.32, 0.42).
        /// </summary>
        private static Dictionary<string, object> Region(string id, double left, double top) => new Dictionary<string, object>
        {
            { "Identifier", id }, { "P1", Point(left, top) }, { "P2", Point(left + 0.02, top) }, { "P3", Point(left + 0.02, top + 0.02) }, { "P4", Point(left, top + 0.02) },
        };

        [Fact]
        public void PaletteCountsTheEyesTheEngineFoundUntilTheModeChanges()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            // The palette view model without the tool's button view model: the tool is a WPF
            // object that can't be made under Mono.
            var palette = PaletteTestHost.NewToolPalette<CorrectionPaletteViewModelBase<IRedEyesCorrection>>(
                typeof(IRedEyesCorrection).Assembly.GetType("Solvanex.Correction.RedEyes.ViewModel.RedEyesPaletteViewModel"));
            palette.InitializeController(controller);
            var type = palette.GetType();
            // Switching the palette on puts it into the processing state until the engine answers,
            // which the next assert reads.
            palette.Active = true;
            Assert.Equal(true, type.GetProperty("IsProcessing").GetValue(palette));

            // The engine reports the two eyes it detected once the image is processed.
            controller.UpdateFeedbackValues(new Dictionary<string, object> { { "RedEyeAllRegions", new object[] { Region("Detected0", 0.3, 0.4), Region("Detected1", 0.6, 0.4) } } }, UpdateSource.Process);
            // The three values are compared in the order of the property names. Two regions give a
            // count of 2, the flag true, and processing false once the feedback comes from
            // Process.
            Assert.Equal(new object[] { 2, true, false }, new[] { "DetectedRedEyes", "HasDetectedRedEyes", "IsProcessing" }.Select(p => type.GetProperty(p).GetValue(palette)));
            Assert.True(palette.IsGlobalAuto);

            // Drawing regions by hand leaves the automatic detection.
            controller.SetValue<IRedEyesCorrection>(c => c.Mode, RedEyeLocateMode.RedEyeRegions);
            // The mode enum is stored by its name as a string, not as a number.
            Assert.Equal("RedEyeRegions", settings["RedEyeLocateMode"]);
            Assert.False(palette.IsGlobalAuto);

            palette.ResetCommand.Execute(null);
            // Reset brings the palette back to automatic detection.
            Assert.Equal(true, type.GetProperty("IsAutoRedEyesDetectionMode").GetValue(palette));
        }

        [Fact]
        public void RegionsAndPupilsAreStoredWithTheirIdsAndDetectedOnesAreKnownByThem()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            var region = new RedEyeRegion("Region0", new[] { new Point(0.1, 0.1), new Point(0.2, 0.1), new Point(0.2, 0.2), new Point(0.1, 0.2) });
            var pupil = new Pupil("Detected3", new Point(0.5, 0.5), 0.01, 0.02, 0.5) { Darkness = 0.8 };
            controller.SetValue<IRedEyesCorrection>(c => c.Regions, new List<IRedEyeRegion> { region });
            controller.SetValue<IRedEyesCorrection>(c => c.Ellipses, new List<IPupil> { pupil });

            // Settings hold the regions as an object array of dictionaries, and Single also checks
            // that exactly one was written.
            var stored = (IDictionary<string, object>)((object[])settings["RedEyeRegions"]).Single();
            Assert.Equal("Region0", stored["Identifier"]);
            // P3 is the third corner given, (0.2, 0.2), so its y is 0.2.
            Assert.Equal(0.2, ((IDictionary<string, object>)stored["P3"])["y"]);
            var storedPupil = (IDictionary<string, object>)((object[])settings["RedEyeEllipses"]).Single();
            // CenterX comes from the pupil's centre point (0.5, 0.5), and Darkness from the
            // initializer.
            Assert.Equal(new object[] { "Detected3", 0.8, 0.5 }, new[] { storedPupil["Identifier"], storedPupil["Darkness"], storedPupil["CenterX"] });

            // Reading back rebuilds the objects from the stored dictionaries. The asserts show
            // that the auto-detected flag follows the identifier, so "Region0" is manual and
            // "Detected3" is detected.
            var regionBack = ((List<IRedEyeRegion>)controller.GetValue<IRedEyesCorrection>(c => c.Regions)).Single();
            var pupilBack = ((List<IPupil>)controller.GetValue<IRedEyesCorrection>(c => c.Ellipses)).Single();
            Assert.False(regionBack.IsAutoDetected);
            Assert.True(pupilBack.IsAutoDetected);
            // RadiusA and RadiusB are the constructor's second and third numbers, 0.01 and 0.02.
            Assert.Equal(new[] { 0.8, 0.01, 0.02 }, new[] { pupilBack.Darkness, pupilBack.RadiusA, pupilBack.RadiusB });
        }
    }
}
