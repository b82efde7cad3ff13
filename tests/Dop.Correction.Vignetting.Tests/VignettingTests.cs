/*
 * Tests the vignetting palette and validation of stored vignetting settings. The host is started
 * with the correction and VignettingProcessValidator. The first test builds VignettingViewModel
 * directly and drives it through a controller over empty settings. The second test runs the
 * settings service's ValidateSettings for batch processing, against a mocked item whose source
 * answers HasInstalledCaf. It shows both the upgrade of an old automatic flag and the fallback
 * from Auto to Manual.
 */
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using Moq;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Vignetting.Validators;
using Solvanex.Correction.Vignetting.ViewModel;
using Xunit;

namespace Solvanex.Correction.Vignetting.Tests
{
    public class VignettingTests
    {
        /// <summary>
        /// VignettingProcessValidator is listed beside the correction so that the second test's
        /// validation has a vignetting validator to run.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(
            typeof(IVignettingCorrection).Assembly.GetType("Solvanex.Correction.Vignetting.VignettingCorrection"),
            typeof(VignettingProcessValidator));

        [Fact]
        public void PaletteWritesTheIntensityAndResetRestoresTheDefault()
        {
            var settings = new CorrectionSettings();
            var palette = new VignettingViewModel();
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // The slider range is 0 to 100 as floats, compared as the pair (minimum, maximum).
            Assert.Equal(new[] { 0f, 100f }, new[] { palette.MinIntensity, palette.MaxIntensity });

            // Switching on writes every shown value; without the image's optics module the type is
            // Manual, whose default intensity is 0.
            palette.Active = true;
            Assert.Equal("Manual", settings["VignettingType"]);
            Assert.Equal(0f, settings["VignettingIntensity"]);

            // A value set by hand is written to the settings together with the automatic intensity
            // flag set to false.
            palette.VignettingIntensity = 30f;
            Assert.Equal(30f, settings["VignettingIntensity"]);
            Assert.Equal(false, settings["VignettingIntensityAuto"]);

            // Reset keeps the palette switched on and writes the default of 0 both to the view
            // model and to the settings.
            palette.ResetCommand.Execute(null);
            Assert.True(palette.Active);
            Assert.Equal(0f, palette.VignettingIntensity);
            Assert.Equal(0f, settings["VignettingIntensity"]);
        }

        [Fact]
        public void AutoVignettingFollowsTheOpticsModuleOfTheImage()
        {
            // The source stays a Mock so that HasInstalledCaf can be set up again between the two
            // halves. The item built by Mock.Of returns this same source object.
            var source = new Mock<IDopSingleSource>();
            var item = Mock.Of<IDopItem>(i => i.Source == source.Object);
            var service = PaletteTestHost.Service;

            // The old automatic flag becomes Auto at full strength with a module.
            source.SetupGet(s => s.HasInstalledCaf).Returns(true);
            var settings = new CorrectionSettings();
            settings["VignettingTypeAuto"] = true;
            // With a module installed, validation turns VignettingTypeAuto=true into type Auto,
            // intensity 100 and clipping 50.
            service.ValidateSettings(service.GetParameters(settings), item, ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal("Auto", settings["VignettingType"]);
            Assert.Equal(100f, settings["VignettingIntensity"]);
            Assert.Equal(50f, settings["VignettingClipping"]);

            // Without one, Auto falls back to Manual with nothing corrected.
            source.SetupGet(s => s.HasInstalledCaf).Returns(false);
            // Fresh settings keep the values written by the first half out of the second.
            settings = new CorrectionSettings();
            settings["VignettingType"] = "Auto";
            service.ValidateSettings(service.GetParameters(settings), item, ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal("Manual", settings["VignettingType"]);
            Assert.Equal(0f, settings["VignettingIntensity"]);
            Assert.Equal(0f, settings["VignettingMidFieldIntensity"]);
        }
    }
}
