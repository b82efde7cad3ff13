/*
 * Checks that the Blur setting is switched off when an item is batch processed and its file source
 * reports no installed Caf. The locator registers the correction and the NoCafProcessingValidator,
 * both looked up by name in the interface's assembly. The test then runs the settings service's
 * full validation twice on one item, flipping HasInstalledCaf between the runs.
 */
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using Moq;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Xunit;

namespace Solvanex.Correction.LensSoftness.Tests
{
    public class LensSoftnessTests
    {
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(
            typeof(ILensSoftnessCorrection).Assembly.GetType("Solvanex.Correction.LensSoftness.LensSoftnessCorrection"),
            typeof(ILensSoftnessCorrection).Assembly.GetType("Solvanex.Correction.LensSoftness.Validators.NoCafProcessingValidator"));

        [Fact]
        public void BokehIsSwitchedOffWhenProcessingAnImageWithoutItsOpticalModule()
        {
            var source = new Mock<IDopFileSource>();
            var item = Mock.Of<IDopItem>(i => i.Source == source.Object);
            var settings = new CorrectionSettings();
            settings["BlurActive"] = true;

            source.SetupGet(s => s.HasInstalledCaf).Returns(true);
            // The batch-processing compatibility is passed; with HasInstalledCaf true the switch
            // stays on.
            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), item, ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal(true, settings["BlurActive"]);

            // Only the mocked flag changes, so the switch-off follows from HasInstalledCaf being
            // false.
            source.SetupGet(s => s.HasInstalledCaf).Returns(false);
            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), item, ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal(false, settings["BlurActive"]);
        }
    }
}
