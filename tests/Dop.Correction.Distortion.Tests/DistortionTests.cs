/*
 * Tests the distortion palette view model, the settings service's validation of Auto, and the link
 * from volume anamorphosis to distortion, all against CorrectionSettings dictionaries through
 * PaletteTestHost. Both correction types are found by name in their assemblies and registered with
 * the host once, when the static Locator is initialized. ModuleImageController reports an image
 * whose optics module is installed. A Moq source toggles HasInstalledCaf to show the validator
 * keeping or dropping Auto.
 */
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using Moq;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Distortion.Validators;
using Solvanex.Correction.Distortion.ViewModel;
using Solvanex.Correction.VolumeAnamorphosis;
using Xunit;

namespace Solvanex.Correction.Distortion.Tests
{
    public class DistortionTests
    {
        // The volume anamorphosis correction is there as in the program: the distortion correction
        // listens to its Active value.
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(
            typeof(IDistortionCorrection).Assembly.GetType("Solvanex.Correction.Distortion.DistortionCorrection"),
            typeof(IVolumeAnamorphosisCorrection).Assembly.GetType("Solvanex.Correction.VolumeAnamorphosis.VolumeAnamorphosisCorrection"),
            typeof(DistortionTypeProcessingValidator));

        [Fact]
        public void PaletteWritesAManualDistortionAndResetDropsIt()
        {
            var settings = new CorrectionSettings();
            var palette = new DistortionViewModel();
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // The slider runs from 0 to 100 and is stored as 0 to 1.
            Assert.Equal(new[] { 0f, 100f }, new[] { palette.MinIntensity, palette.MaxIntensity });
            // No optics module for this image: only the manual types are offered.
            Assert.Equal(new[] { DistortionViewModel.SwitchDistortionType.Manual }, palette.AvailableSwitchDistortionTypes);

            palette.Active = true;
            palette.CurrentManualDistortionType = DistortionType.Pincushion;
            // Traced: a slider value of 40 is stored as 0.4. The assertion compares it to four
            // decimal places because it is a float.
            palette.Intensity = 40f;
            Assert.Equal("Pincushion", settings["DistortionType"]);
            // The slider shows hundredths of the stored intensity.
            Assert.Equal(0.4f, (float)settings["DistortionIntensity"], 4);

            // Reset removes the stored intensity, but the correction stays active and the manual
            // type returns to Barrel.
            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("DistortionIntensity"));
            Assert.True(palette.Active);
            Assert.Equal(DistortionType.Barrel, palette.CurrentManualDistortionType);
        }

        [Fact]
        public void MovingTheSliderOfALegacyAutoDistortionKeepsItAuto()
        {
            // The slider was moved on the image shown before.
            var palette = new DistortionViewModel();
            palette.InitializeController(PaletteTestHost.NewController(new CorrectionSettings()));
            palette.Intensity = 40f;
            // Then an image that has its optics module, its settings with the legacy auto flag (a
            // manual type stored beside it): the palette shows Auto.
            var settings = new CorrectionSettings();
            settings["DistortionTypeAuto"] = true;
            settings["DistortionType"] = "Barrel";
            // The same palette is rebound to a second controller, this one over an image that has
            // its optics module.
            palette.InitializeController(new ModuleImageController(settings));
            Assert.Equal(DistortionViewModel.SwitchDistortionType.Auto, palette.CurrentSwitchDistortionType);

            // Traced: the slider write replaces the stored Barrel with Auto and stores 60 as 0.6.
            palette.Intensity = 60f;

            Assert.Equal("Auto", settings["DistortionType"]);
            Assert.Equal(0.6f, (float)settings["DistortionIntensity"], 4);
        }

        /// <summary>A controller over the settings of an image whose optics module is installed.</summary>
        private class ModuleImageController : CorrectionSettingsController
        {
            /// <summary>
            /// Uses the same services as the test host. Only SourceItemState differs.
            /// </summary>
            public ModuleImageController(CorrectionSettings settings)
                : base(new SettingsSource(settings), Locator.GetService<ICustomizeContextService>(), PaletteTestHost.Service, Locator.GetService<IActivationService>())
            {
            }

            /// <summary>
            /// Both flags are set, so the image has a source item and an installed optics module.
            /// </summary>
            public override SourceItemState SourceItemState => SourceItemState.HasSourceItem | SourceItemState.HasCaf;
        }

        [Fact]
        public void AutoDistortionNeedsTheOpticsModuleOfTheImage()
        {
            var source = new Mock<IDopSingleSource>();
            // The item's Source is the mock, so changing the HasInstalledCaf setup between the two
            // calls changes what the validator sees.
            var item = Mock.Of<IDopItem>(i => i.Source == source.Object);
            var settings = new CorrectionSettings();
            settings["DistortionType"] = "Auto";
            var service = PaletteTestHost.Service;

            source.SetupGet(s => s.HasInstalledCaf).Returns(true);
            // Validated as for batch processing. With the module installed, Auto is kept.
            service.ValidateSettings(service.GetParameters(settings), item, ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal("Auto", settings["DistortionType"]);

            source.SetupGet(s => s.HasInstalledCaf).Returns(false);
            // The same settings without the module are rewritten to Barrel with intensity 0.
            service.ValidateSettings(service.GetParameters(settings), item, ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal("Barrel", settings["DistortionType"]);
            Assert.Equal(0f, settings["DistortionIntensity"]);
        }

        [Fact]
        public void SwitchingVolumeAnamorphosisOnSwitchesDistortionOn()
        {
            var settings = new CorrectionSettings();
            var parameters = PaletteTestHost.Service.GetParameters(settings);

            // Only the anamorphosis parameter is set. DistortionActive appears through the link
            // between the two corrections that Locator registered.
            parameters.GetCorrectionParameter<IVolumeAnamorphosisCorrection>(c => c.Active).SetValue(true, true);

            Assert.Equal(true, settings["DistortionActive"]);
        }
    }
}
