using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using Microsoft.Win32;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Noise;
using Solvanex.Correction.Noise.Feature;
using Solvanex.Correction.Noise.Helper;
using Xunit;

namespace Dop.Correction.Noise.Tests
{
    /// <summary>The program's paths (039 in the program), under a temporary folder.</summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestPaths : IApplicationPaths
    {
        private static readonly string Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "NoiseTests-" + Guid.NewGuid().ToString("N"));

        public string CommonApplicationDataPathLandeZa { get { return Root; } }
        public string CommonApplicationDataPathDop { get { return Root; } }
        public string LocalApplicationDataPathLandeZa { get { return Root; } }
        public string LocalApplicationDataPathDop { get { return Root; } }
        public string RoamingApplicationDataPathLandeZa { get { return Root; } }
        public string RoamingApplicationDataPathDop { get { return Root; } }
        public string UpdatePath { get { return Root; } }
        public string ExecutablePath { get { return Root; } }
        public string CrashReportPath { get { return Root; } }
        public string LogPath { get { return Root; } }
        public string CafListPath { get { return Root; } }
        public string PreferencesPath { get { return Root; } }
        public string SamplesPath { get { return Root; } }
        public string PresetsPath { get { return Root; } }
        public string ExternalEditorsPath { get { return Root; } }
        public RegistryKey GetRegistryUserPathLandeZa() { throw new NotSupportedException(); }
        public RegistryKey GetRegistryUserPathDopCurrentVersion() { throw new NotSupportedException(); }
        public RegistryKey GetRegistryUserPathDopCurrentVersionFull() { throw new NotSupportedException(); }
        public RegistryKey GetRegistryMachinePathDop() { throw new NotSupportedException(); }
        public RegistryKey GetRegistryMachinePathDopCurrentVersion() { throw new NotSupportedException(); }
    }

    public class NoiseTests
    {
        private static readonly IServiceLocator Locator = InitLocator();

        private static IServiceLocator InitLocator()
        {
            // As the program starts: the settings service (082), the activation (085, with the
            // refusing licence stand-in) and this part's modules. Both parts hold WPF types, so
            // their modules are given one by one.
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            var noise = typeof(INoiseCorrection).Assembly;
            foreach (var type in new[]
            {
                typeof(TestPaths), typeof(ActivationService), Activation("OpticsProFeature"), Activation("OpticsProVPBundleFeature"), Activation("OpticsProAllFeature"),
                typeof(PrimeFeature), typeof(NoiseCorrectionHelper), noise.GetType("Solvanex.Correction.Noise.NoiseCorrection"),
                noise.GetType("Solvanex.Correction.Noise.Validator.PrimeActivationValidator")
            })
            {
                if (!ServiceLocatorInitializer.Registry.RegisterType(type))
                {
                    throw new InvalidOperationException("Can't register " + type);
                }
            }

            ServiceLocatorInitializer.Initialize();
            return Services.Helper.ServiceLocator();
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
