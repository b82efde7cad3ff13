using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using Microsoft.Win32;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Moire;
using Solvanex.Correction.Moire.Feature;
using Solvanex.Correction.Moire.Validators;
using Xunit;

namespace Solvanex.Correction.Moire.Tests
{
    /// <summary>The program's paths (039 in the program), under a temporary folder.</summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestPaths : IApplicationPaths
    {
        private static readonly string Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MoireTests-" + Guid.NewGuid().ToString("N"));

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

    public class MoireTests
    {
        private static readonly IServiceLocator Locator = InitLocator();

        private static IServiceLocator InitLocator()
        {
            // As the program starts: the settings service (082), the activation (085, with the
            // refusing licence stand-in) and this part's modules. Both parts hold WPF types, so
            // their modules are given one by one.
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            foreach (var type in new[]
            {
                typeof(TestPaths), typeof(ActivationService), Activation("OpticsProFeature"), Activation("OpticsProVPBundleFeature"), Activation("OpticsProAllFeature"),
                typeof(MoireFeature), typeof(IMoireCorrection).Assembly.GetType("Solvanex.Correction.Moire.MoireCorrection"), typeof(MoireValidator)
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
        public void WithoutLicenceAPresetCanNotSwitchMoireReductionOn()
        {
            Assert.False(Locator.GetModule<IMoireFeature>().IsActivated);

            var settings = new CorrectionSettings();
            settings["NoiseRemoveMoireActive"] = true;
            settings["NoiseRemoveMoireIntensity"] = 40f;
            var service = Locator.GetService<ICorrectionSettingsService>();
            service.ValidateSettings(service.GetParameters(settings), null, ValidatorCompatibility.WhenApplyingPreset);

            Assert.Equal(false, settings["NoiseRemoveMoireActive"]);
            Assert.Equal(40f, settings["NoiseRemoveMoireIntensity"]);
        }
    }
}
