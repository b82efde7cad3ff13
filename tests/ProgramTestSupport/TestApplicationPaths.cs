using System;
using System.ComponentModel.Composition;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using Microsoft.Win32;

// The program's paths (039's ApplicationPaths in the program) as the tests of several parts
// compose them; a test project links this file.
namespace ProgramTestSupport
{
    /// <summary>
    /// Every folder under one temporary folder of the test run, the program's own folder in Program
    /// and the presets in Presets; no registry key.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestApplicationPaths : IApplicationPaths
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "OpticsProTests-" + Guid.NewGuid().ToString("N"));
        public string CommonApplicationDataPathLandeZa => Root;
        public string CommonApplicationDataPathDop => Root;
        public string LocalApplicationDataPathLandeZa => Root;
        public string LocalApplicationDataPathDop => Root;
        public string RoamingApplicationDataPathLandeZa => Root;
        public string RoamingApplicationDataPathDop => Root;
        public string UpdatePath => Root;
        public string ExecutablePath => Path.Combine(Root, "Program");
        public string CrashReportPath => Root;
        public string LogPath => Root;
        public string CafListPath => Root;
        public string PreferencesPath => Root;
        public string SamplesPath => Root;
        public string PresetsPath => Path.Combine(Root, "Presets");
        public string ExternalEditorsPath => Root;
        public RegistryKey GetRegistryUserPathLandeZa() => null;
        public RegistryKey GetRegistryUserPathDopCurrentVersion() => null;
        public RegistryKey GetRegistryUserPathDopCurrentVersionFull() => null;
        public RegistryKey GetRegistryMachinePathDop() => null;
        public RegistryKey GetRegistryMachinePathDopCurrentVersion() => null;
    }
}
