/*
 * Implements the program interfaces that CrashHandlingTests needs to build CrashHandlingService
 * and its report factories. TestPaths puts crash reports and logs under the test's root and opens
 * one per-test registry key. The other paths are null, and the other registry accessors throw
 * NotSupportedException. TestFeature reports a valid, activated Elite edition. TestUserId returns
 * a fixed Guid that the report's zip comment carries. TestAnalytics records each TrackValues call
 * so that tests can inspect it, and TestStatisticPusher counts ApplicationProperlyClosed calls.
 * The remaining members return fixed values and do nothing else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using Microsoft.Win32;
using Solvanex.Analytics.Interfaces;

namespace Dop.CrashHandler.Tests
{
    /// <summary>The program's paths (039 in the program): crash reports and the HKCU key under the test's folder and key.</summary>
    public class TestPaths : IApplicationPaths
    {
        /// <summary>
        /// Only the two folder paths are derived from the root, and neither folder is created here.
        /// The test makes Logs, and the handler makes CrashReports.
        /// </summary>
        public TestPaths(string root, string registryKey)
        {
            this.CrashReportPath = Path.Combine(root, "CrashReports");
            this.LogPath = Path.Combine(root, "Logs");
            this.RegistryKey = registryKey;
        }

        public string RegistryKey { get; private set; }
        public string CommonApplicationDataPathLandeZa { get { return null; } }
        public string CommonApplicationDataPathDop { get { return null; } }
        public string LocalApplicationDataPathLandeZa { get { return null; } }
        public string LocalApplicationDataPathDop { get { return null; } }
        public string RoamingApplicationDataPathLandeZa { get { return null; } }
        public string RoamingApplicationDataPathDop { get { return null; } }
        public string UpdatePath { get { return null; } }
        public string ExecutablePath { get { return null; } }
        public string CrashReportPath { get; private set; }
        public string LogPath { get; private set; }
        public string CafListPath { get { return null; } }
        public string PreferencesPath { get { return null; } }
        public string SamplesPath { get { return null; } }
        public string PresetsPath { get { return null; } }
        public string ExternalEditorsPath { get { return null; } }
        public RegistryKey GetRegistryUserPathLandeZa() { throw new NotSupportedException(); }
        public RegistryKey GetRegistryUserPathDopCurrentVersion() { throw new NotSupportedException(); }
        /// <summary>
        /// CreateSubKey opens the key, or creates it on first use, on every call, and the caller
        /// owns the returned key. This is the only registry accessor here that does not throw.
        /// </summary>
        public RegistryKey GetRegistryUserPathDopCurrentVersionFull() { return Registry.CurrentUser.CreateSubKey(this.RegistryKey); }
        public RegistryKey GetRegistryMachinePathDop() { throw new NotSupportedException(); }
        public RegistryKey GetRegistryMachinePathDopCurrentVersion() { throw new NotSupportedException(); }
    }

    /// <summary>The product feature (085 in the program): OpticsPro 9.1.</summary>
    public class TestFeature : IOpticsProFeature
    {
        public event Action<IFeature> Reloaded;
        public event Action<IFeature> LicenseUpdated;
        public bool IsValid { get { return true; } }
        public string DisplayName { get { return "OpticsPro"; } }
        public string DisplayVersion { get { return "9.1"; } }
        public Version Version { get { return new Version(9, 1, 0, 42); } }
        public string DisplayNameAndVersion { get { return "OpticsPro 9.1"; } }
        public bool IsClockValid { get { return true; } }
        public void SaveLicenseAndReload(string license, ILicenseRequestInfo licenseRequestInfo) { }
        public bool IsActivated { get { return true; } }
        public string ActivationCode { get { return null; } }
        public bool IsActivationCodePrefixValid(string activationCode) { return false; }
        public bool ShowActivationDialog(Window owner) { return false; }
        public IActivationLicenseRequestInfo GetLicenseRequestInfoManual(string activationCode) { return null; }
        public IActivationLicenseRequestInfo GetLicenseRequestInfo(string activationCode) { return null; }
        public bool IsDemo { get { return false; } }
        public uint RemainingDays { get { return 0; } }
        public uint TotalDays { get { return 0; } }
        public bool IsExpired { get { return false; } }
        public IDemoLicenseRequestInfo GetLicenseRequestInfoDemo(string email, string countryCode, bool subscribeNewsletter) { return null; }
        public bool ShowStartDemoDialog(Window owner) { return false; }
        public bool ShowStartDemoDialog(IntPtr ownerHandle) { return false; }
        /// <summary>
        /// The first crash test expects this edition to appear as the report's ProductVariation.
        /// </summary>
        public Edition Edition { get { return Edition.Elite; } }
    }

    public class TestActivationService : IActivationService
    {
        public event Action Initialized;
        public event Action Reloaded;
        public string LicensesFolderPath { get { return null; } }
        public string LicenseExtension { get { return null; } }
        public bool IsInitialized { get { return true; } }
        public void Reload() { }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    public class TestUserId : IUserIdModule
    {
        /// <summary>
        /// Each read parses the same string, so every caller sees an equal Guid.
        /// </summary>
        public Guid UserId { get { return new Guid("00000000-0000-0000-0000-000000000010"); } }
    }

    /// <summary>Records what the crash handler sends to analytics (079 in the program).</summary>
    public class TestAnalytics : IAnalyticsService
    {
        /// <summary>
        /// Entries are kept in call order. TrackValues adds the caller's dictionary itself, so
        /// later changes to it show here.
        /// </summary>
        public readonly List<KeyValuePair<string, IDictionary<string, object>>> Values = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public void TrackEvent(string key) { }
        public void TrackValue(string key, object value) { }
        public void TrackValues(string key, IDictionary<string, object> values) { this.Values.Add(new KeyValuePair<string, IDictionary<string, object>>(key, values)); }
        public void TrackException(Exception exception) { }
        /// <summary>
        /// Returns null, so a caller that times a duration gets no stopwatch.
        /// </summary>
        public IAnalyticsStopWatch TrackDuration(string key) { return null; }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    public class TestStatisticPusher : IStatisticPusherService
    {
        /// <summary>
        /// Incremented once per ApplicationProperlyClosed call and never reset.
        /// </summary>
        public int ProperlyClosedCalls;
        public bool EnableCrashesCounter { get; set; }
        public void CollectAndSendStatisticsIfNeeded() { }
        public void ApplicationProperlyClosed() { this.ProperlyClosedCalls++; }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }
}
