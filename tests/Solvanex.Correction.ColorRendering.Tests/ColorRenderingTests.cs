/*
 * Tests the colour rendering palette, its restriction validator, and two parts of its ICC profile
 * handling. The palette gets mocked window and feature services, the shared rendering restriction
 * and an empty profile collection. With no rendering licensed, the tests check ranges, the intent
 * and its automatic mode, and reset. They also check that the fallback to Original happens only
 * while the correction is active, that profiles are compared by reference, and what the settings
 * upgrader leaves in the saved profile list.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using Moq;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.ColorRendering.ICC;
using Solvanex.Correction.ColorRendering.Services;
using Solvanex.Correction.ColorRendering.Validators;
using Solvanex.Correction.ColorRendering.ViewModel;
using Xunit;

namespace Solvanex.Correction.ColorRendering.Tests
{
    public class ColorRenderingTests
    {
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(ColorRenderingCorrection));

        [Fact]
        public void PaletteWritesTheRenderingSettingsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            // Stored before the palette attaches, to see how an unlicensed type is shown.
            settings["ColorRenderingType"] = "Velvia";
            var palette = new ColorRenderingViewModel(Locator.GetService<IActivationService>(), new SyncDispatcherHelper(), Mock.Of<IMainWindowService>(),
                Mock.Of<IOpticsProEliteFeature>(), LandeZaActivation.ColorRenderingRestriction.Instance, new ColorRenderingIccProfilesCollection());
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // Intensity is an int here, unlike the float sliders of other palettes.
            Assert.Equal(new[] { 0, 200, 100 }, new[] { palette.MinIntensity, palette.MaxIntensity, palette.DefaultIntensity });
            // No rendering is licensed: no category is offered and a stored film shows as Original.
            Assert.Empty(palette.AvailableCategories);
            Assert.Equal(ColorRenderingType.Original, palette.ColorRenderingType);

            palette.Active = true;
            palette.Intensity = 150;
            // Moving the intent leaves the automatic intent.
            palette.Intent = 40;
            Assert.Equal(150, settings["ColorRenderingIntensity"]);
            // One Intent edit stores both the value 40 and the automatic flag off.
            Assert.Equal(new object[] { false, 40 }, new[] { settings["ColorIntentAutoActive"], settings["ColorRenderingIntent"] });
            // Back to automatic: the stored intent is dropped for the engine to compute.
            palette.IntentAuto = true;
            Assert.False(settings.ContainsKey("ColorRenderingIntent"));

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("ColorRenderingIntensity"));
            // Reset removes the key; the palette then reports the default 100.
            Assert.Equal(100, palette.Intensity);
        }

        [Fact]
        public void UnlicensedRenderingOfAnActiveCorrectionFallsBackToOriginal()
        {
            var validator = new RestrictedColorRenderingsValidator(LandeZaActivation.ColorRenderingRestriction.Instance);
            var settings = new CorrectionSettings();
            settings["ColorRenderingType"] = "Velvia";
            settings["ColorRenderingActive"] = false;
            // The same settings are validated twice and only the Active flag differs: inactive
            // keeps the unlicensed type, active rewrites it to Original.
            validator.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);
            Assert.Equal("Velvia", settings["ColorRenderingType"]);

            settings["ColorRenderingActive"] = true;
            validator.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);
            Assert.Equal("Original", settings["ColorRenderingType"]);
        }

        [Fact]
        public void ImportedProfileIsKeptPerReferenceAndTheSettingsSurviveAnUpgrade()
        {
            // The same file imported as linear RAW and as realistic gives two profiles.
            var linear = new ColorRenderingIccProfile { FilePath = "/profiles/camera.icc", Reference = IccProfileReference.BasedOnLinearRawReference };
            var realistic = new ColorRenderingIccProfile { FilePath = "/profiles/camera.icc", Reference = IccProfileReference.BasedOnLandeZaRealisticReference };
            // Equality takes the reference into account, not only the file path.
            Assert.NotEqual(linear, realistic);
            // ToString gives the file name followed by the reference in brackets.
            Assert.Equal("camera.icc (linear RAW)", linear.ToString());

            // At start-up the upgrader service runs every exported ISettingsUpgrader.
            var upgrader = Assert.Single(new CompositionContainer(new TypeCatalog(typeof(SettingsUpgrader))).GetExportedValues<ISettingsUpgrader>());
            // Upgrading from 10.0 to 11.0 is expected to leave the saved profile list as an empty
            // string.
            upgrader.UpgradeSettings(new Version(10, 0), new Version(11, 0));
            Assert.Equal(string.Empty, Properties.Settings.Default.AvailableICCProfiles);
        }
    }
}
