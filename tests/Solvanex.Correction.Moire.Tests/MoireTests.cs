/*
 * Checks that a preset can't switch moire reduction on without a licence. The locator is built
 * from the application paths, the activation service with three product features looked up by
 * name, and the moire feature, correction and validator. The test then runs the settings service's
 * validation in preset mode and expects only the active flag to be cleared.
 */
using System;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Solvanex.Correction.Moire;
using Solvanex.Correction.Moire.Feature;
using Solvanex.Correction.Moire.Validators;
using Xunit;

namespace Solvanex.Correction.Moire.Tests
{
    public class MoireTests
    {
        /// <summary>
        /// Built through a method because the type list needs the Activation helper for each
        /// feature name.
        /// </summary>
        private static readonly IServiceLocator Locator = InitLocator();

        private static IServiceLocator InitLocator()
        {
            // As the program starts: the settings service (082) and the controller's part (074),
            // the activation (085, with the refusing licence stand-in) and this part's modules.
            // Both parts hold WPF types, so their modules are given one by one.
            return PaletteTestHost.Init(
                typeof(TestApplicationPaths), typeof(ActivationService), Activation("OpticsProFeature"), Activation("OpticsProVPBundleFeature"), Activation("OpticsProAllFeature"),
                typeof(MoireFeature), typeof(IMoireCorrection).Assembly.GetType("Solvanex.Correction.Moire.MoireCorrection"), typeof(MoireValidator));
        }

        /// <summary>
        /// Assembly.GetType returns null for a name it doesn't find, so a misspelt feature name
        /// gives a null entry rather than an exception.
        /// </summary>
        private static Type Activation(string feature)
        {
            return typeof(ActivationService).Assembly.GetType("LandeZa.OpticsPro.Activation.Feature." + feature);
        }

        [Fact]
        public void WithoutLicenceAPresetCanNotSwitchMoireReductionOn()
        {
            // Precondition: the moire feature the locator built must report itself unactivated.
            Assert.False(Locator.GetModule<IMoireFeature>().IsActivated);

            var settings = new CorrectionSettings();
            settings["NoiseRemoveMoireActive"] = true;
            settings["NoiseRemoveMoireIntensity"] = 40f;
            var service = Locator.GetService<ICorrectionSettingsService>();
            // No item is passed; the compatibility is the preset one, the case under test.
            service.ValidateSettings(service.GetParameters(settings), null, ValidatorCompatibility.WhenApplyingPreset);

            // The intensity 40 is kept; only the switch is turned off.
            Assert.Equal(false, settings["NoiseRemoveMoireActive"]);
            Assert.Equal(40f, settings["NoiseRemoveMoireIntensity"]);
        }
    }
}
