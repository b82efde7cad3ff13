using System;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Solvanex.Correction.Noise;
using Solvanex.Correction.Noise.Feature;
using Solvanex.Correction.Noise.Helper;
using Xunit;

namespace Dop.Correction.Noise.Tests
{
    public class NoiseTests
    {
        private static readonly IServiceLocator Locator = InitLocator();

        private static IServiceLocator InitLocator()
        {
            // As the program starts: the settings service (082) and the controller's part (074),
            // the activation (085, with the refusing licence stand-in) and this part's modules.
            // Both parts hold WPF types, so their modules are given one by one.
            var noise = typeof(INoiseCorrection).Assembly;
            return PaletteTestHost.Init(
                typeof(TestApplicationPaths), typeof(ActivationService), Activation("OpticsProFeature"), Activation("OpticsProVPBundleFeature"), Activation("OpticsProAllFeature"),
                typeof(PrimeFeature), typeof(NoiseCorrectionHelper), noise.GetType("Solvanex.Correction.Noise.NoiseCorrection"),
                noise.GetType("Solvanex.Correction.Noise.Validator.PrimeActivationValidator"));
        }

        private static Type Activation(string feature)
        {
            return typeof(ActivationService).Assembly.GetType("LandeZa.OpticsPro.Activation.Feature." + feature);
        }

        [Fact]
        public void WithoutLicenceStoredPrimeFallsBackToHigh()
        {
            var prime = Locator.GetModule<IPrimeFeature>();
            Assert.False(prime.IsActivated);

            var settings = new CorrectionSettings();
            settings["NoiseActive"] = true;
            settings["NoiseRemovalMethod"] = "ultra";
            var helper = Locator.GetModule<INoiseCorrectionHelper>();
            // An unlicensed Prime counts as High (filters and activation checks).
            Assert.False(helper.IsPrimeEnabled(settings));
            Assert.True(helper.IsHighEnabled(settings));

            // Loading the item validates its settings: the Prime method is replaced by High.
            var service = Locator.GetService<ICorrectionSettingsService>();
            service.ValidateSettings(service.GetParameters(settings), null, ValidatorCompatibility.WhenLoadingItem);
            Assert.Equal("standard", settings["NoiseRemovalMethod"]);
        }
    }
}
