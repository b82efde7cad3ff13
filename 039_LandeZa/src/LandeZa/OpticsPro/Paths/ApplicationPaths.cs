/*
 * Computes, once at construction, the folders the product uses: common, local and roaming
 * application data, crash and log folders, preferences, samples, presets and updates. They are
 * built from the product description and the user's special folders. The class also hands out
 * registry keys under HKCU and HKLM. One instance is shared per MEF container, and only
 * ExternalEditorsPath is resolved on each read, through the service locator.
 */
namespace LandeZa.OpticsPro.Paths
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;

    using Microsoft.Win32;

    using LandeZa.OpticsPro.DopCommon.Properties;
    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ApplicationPaths : IApplicationPaths
    {
        private readonly IDopProductDescription productDescription;

        [ImportingConstructor]
        public ApplicationPaths(IDopProductDescription dopProductDescription)
        {
            this.productDescription = dopProductDescription;

            // Per-company folder under CommonApplicationData; the Dop paths below nest
            // ProductNameAndMajorVersion under each company folder.
            this.CommonApplicationDataPathLandeZa = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                this.productDescription.CompanyName);

            this.CommonApplicationDataPathDop = Path.Combine(this.CommonApplicationDataPathLandeZa, this.productDescription.ProductNameAndMajorVersion);

            this.LocalApplicationDataPathLandeZa = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                this.productDescription.CompanyNameLegacy); // keep CompanyNameLegacy to preserve local application data path

            this.LocalApplicationDataPathDop = Path.Combine(this.LocalApplicationDataPathLandeZa, this.productDescription.ProductNameAndMajorVersion);

            this.RoamingApplicationDataPathLandeZa = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                this.productDescription.CompanyName);

            this.RoamingApplicationDataPathDop = Path.Combine(this.RoamingApplicationDataPathLandeZa, this.productDescription.ProductNameAndMajorVersion);

            // Folder holding the executing assembly, taken from its Location.
            this.ExecutablePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            // Crash reports and logs go to the user's Personal (Documents) folder, named after
            // ProductNameAndMajorVersion followed by " crashes" or " logs".
            this.CrashReportPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                this.productDescription.ProductNameAndMajorVersion + " crashes");

            this.LogPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                this.productDescription.ProductNameAndMajorVersion + " logs");

            this.CafListPath = this.LocalApplicationDataPathDop;

            // Built from the legacy local company folder, a fixed folder name and
            // ProductFullVersion, so each full version gets its own preferences folder.
            this.PreferencesPath = Path.Combine(this.LocalApplicationDataPathLandeZa,
                @"LANDEZAOpticsPro.exe_StrongName_ukk25szwn2bgpjt3ra3fcszlyidqqavr",
                this.productDescription.ProductFullVersion);

            this.SamplesPath = Path.Combine(this.LocalApplicationDataPathDop, "Samples");
            this.PresetsPath = Path.Combine(this.LocalApplicationDataPathDop, "Presets");

            // A CustomUpdatesStoragePath setting that is null, empty or only whitespace falls back
            // to an Updates folder under the common Dop path.
            this.UpdatePath = string.IsNullOrWhiteSpace(Settings.Default.CustomUpdatesStoragePath) ?
                Path.Combine(this.CommonApplicationDataPathDop, "Updates") : Settings.Default.CustomUpdatesStoragePath;
        }

        #region IApplicationPaths Members

        public string CommonApplicationDataPathLandeZa { get; private set; }

        public string CommonApplicationDataPathDop { get; private set; }

        public string LocalApplicationDataPathLandeZa { get; private set; }

        public string LocalApplicationDataPathDop { get; private set; }

        public string RoamingApplicationDataPathLandeZa { get; private set; }

        public string RoamingApplicationDataPathDop { get; private set; }

        public string ExecutablePath { get; private set; }

        public string CrashReportPath { get; private set; }

        public string LogPath { get; private set; }

        public string CafListPath { get; private set; }

        public string PreferencesPath { get; private set; }

        public string SamplesPath { get; private set; }

        public string PresetsPath { get; private set; }

        public string UpdatePath { get; private set; }

        /// <summary>
        /// Not cached: it asks the service locator for the database service on every read, so the
        /// path follows that service's current DatabaseFolderPath.
        /// </summary>
        public string ExternalEditorsPath
        {
            get
            {
                return Path.Combine(Services.Helper.ServiceLocator().GetModule<IDopDatabaseService>().DatabaseFolderPath, "editors.xml");
            }
        }

        public RegistryKey GetRegistryUserPathLandeZa()
        {
            // Path.Combine joins the registry segments with backslashes, the separator registry
            // paths use.
            string keyName = Path.Combine("SOFTWARE", this.productDescription.CompanyNameRegistry);

            // Only the base key is disposed. The subkey returned by CreateSubKey, which opens or
            // creates the key with write access, is the caller's to dispose.
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
            {
                return key.CreateSubKey(keyName);
            }
        }

        /// <summary>
        /// Same as the company key with ProductNameAndMajorVersion appended; the full-version
        /// variant below adds ProductFullVersion as one more level.
        /// </summary>
        public RegistryKey GetRegistryUserPathDopCurrentVersion()
        {
            string keyName = Path.Combine("SOFTWARE", this.productDescription.CompanyNameRegistry, this.productDescription.ProductNameAndMajorVersion);

            using (var key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
            {
                return key.CreateSubKey(keyName);
            }
        }

        public RegistryKey GetRegistryUserPathDopCurrentVersionFull()
        {
            // equivalent to Preferences path
            string keyName = Path.Combine("SOFTWARE", this.productDescription.CompanyNameRegistry, this.productDescription.ProductNameAndMajorVersion, this.productDescription.ProductFullVersion);

            using (var key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
            {
                return key.CreateSubKey(keyName);
            }
        }

        /// <summary>
        /// Uses the 32-bit registry view of HKLM and ProductName, not ProductNameAndMajorVersion.
        /// OpenSubKey returns null when the key is missing, so callers get null in that case.
        /// CreateSubKey runs only when opening for write throws, for example when access is
        /// refused.
        /// </summary>
        public RegistryKey GetRegistryMachinePathDop()
        {
            string keyName = Path.Combine("SOFTWARE", this.productDescription.CompanyNameRegistry, this.productDescription.ProductName);

            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                try
                {
                    return key.OpenSubKey(keyName, true);
                }
                catch
                {
                    return key.CreateSubKey(keyName);
                }
            }
        }

        /// <summary>
        /// Same lookup in the 64-bit view, keyed by ProductNameAndMajorVersion and opened
        /// read-only; a missing key again yields null.
        /// </summary>
        public RegistryKey GetRegistryMachinePathDopCurrentVersion()
        {
            string keyName = Path.Combine("SOFTWARE", this.productDescription.CompanyNameRegistry, this.productDescription.ProductNameAndMajorVersion);

            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                try
                {
                    return key.OpenSubKey(keyName);
                }
                catch
                {
                    return key.CreateSubKey(keyName);
                }
            }
        }

        #endregion IApplicationPaths Members
    }
}
