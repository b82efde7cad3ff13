using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Paths;
using Microsoft.Win32;
using PelveNex.UI.Serialization;
using Solvanex.ApplicationUpdate;
using Solvanex.ApplicationUpdate.Interfaces;
using Solvanex.ApplicationUpdate.PresetFoldersUpdate;
using Solvanex.ApplicationUpdate.RegistryUpdate;
using Solvanex.ApplicationUpdate.Settings;
using Xunit;

namespace Dop.ApplicationUpdate.Tests
{
    /// <summary>
    /// The handlers of the update programs 050, 059 and 076, built from the types their Main
    /// registers, on a folder the test makes. Under Mono the machine registry is kept in the folder
    /// MONO_REGISTRY_PATH names (read at the first registry access of the process).
    /// </summary>
    public class WaitingUpdateProgramsTests : IDisposable
    {
        private static readonly string RegistryFolder = Path.Combine(Path.GetTempPath(), "Dop.ApplicationUpdate.Tests.registry");

        private readonly string folder = Path.Combine(Path.GetTempPath(), "Dop.ApplicationUpdate.Tests", Guid.NewGuid().ToString("N"));

        static WaitingUpdateProgramsTests()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryFolder);
        }

        public WaitingUpdateProgramsTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void SettingsCarriesTheUpdatesFolderIntoTheNewVersionConfig()
        {
            string oldVersion = this.WriteConfig("app-11.0.1", "/data/updates");
            string newVersion = this.WriteConfig("app-11.0.2", string.Empty);
            var handler = new SettingsUpdateHandler(new InstallProcessHelper(Path.Combine(oldVersion, "LandeZaOpticsPro.exe"), Path.Combine(newVersion, "LandeZaOpticsPro.exe")));

            Assert.True(handler.HandleEvents(new[] { "--squirrel-updated", "11.0.2" }));

            Assert.Equal("/data/updates", XDocument.Load(Path.Combine(newVersion, "LandeZaOpticsPro.exe.config")).Descendants("value").Single().Value);
        }

        [Fact]
        public void RegistryUpdateWritesTheNewVersionIntoTheUninstallKey()
        {
            var product = new DopProductDescription();
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{0D6B4F8E-TEST}"))
            {
                key.SetValue("DisplayName", product.ProductNameAndMajorVersion);
                key.SetValue("DisplayVersion", "11.0.1");
            }

            var registry = new DopUninstallRegistryHandler(product);

            Assert.True(new RegistryUpdateHandler(registry).HandleEvents(new[] { "--squirrel-updated", "11.0.2.7" }));

            using (var key = registry.GetDopUninstallRegistryKey())
            {
                Assert.Equal("11.0.2", key.GetValue("DisplayVersion"));
            }
        }

        [Fact]
        public void RegistryUpdateLeavesTheRequestFileWhenTheKeyIsRefused()
        {
            string requestFile = Path.Combine(this.folder, "NeedElevatedPrivilege");

            Assert.True(new RegistryUpdateHandler(new RefusedRegistryHandler(requestFile)).HandleEvents(new[] { "--squirrel-updated", "11.0.2" }));

            var request = SerializationHelper.Deserialize<UpdateStructure>(File.ReadAllText(requestFile), null);
            Assert.Equal("11.0.2", request.Version);
            Assert.Equal(Environment.GetCommandLineArgs()[0], request.Process);
        }

        [Fact]
        public void PresetFoldersUpdateFixesSpacesAndRenamesThePresetFoldersToTheInstalledLanguage()
        {
            var product = new DopProductDescription();
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(@"SOFTWARE\" + product.CompanyNameRegistry + @"\" + product.ProductNameAndMajorVersion))
            {
                key.SetValue("LangID", "1036");
            }

            string install = Path.Combine(this.folder, "app-11.0.2");
            Directory.CreateDirectory(Path.Combine(install, "Presets", "Atmospheres"));
            Directory.CreateDirectory(Path.Combine(install, "Doc%20Files"));
            File.WriteAllText(Path.Combine(install, "Doc%20Files", "read%20me.txt"), "x");
            var culture = CultureInfo.DefaultThreadCurrentUICulture;
            try
            {
                var handler = new PresetFoldersUpdateHandler(new InstallProcessHelper(null, Path.Combine(install, "LandeZaOpticsPro.exe")), new ApplicationPaths(product));

                Assert.True(handler.HandleEvents(new[] { "--squirrel-updated", "11.0.2" }));
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }

            Assert.True(Directory.Exists(Path.Combine(install, "Presets", "Ambiances")));
            Assert.False(Directory.Exists(Path.Combine(install, "Presets", "Atmospheres")));
            Assert.True(File.Exists(Path.Combine(install, "Doc Files", "read me.txt")));
        }

        private string WriteConfig(string version, string updatesPath)
        {
            string versionFolder = Path.Combine(this.folder, version);
            Directory.CreateDirectory(versionFolder);
            new XDocument(new XElement("configuration", new XElement("applicationSettings",
                new XElement("LandeZa.OpticsPro.DopCommon.Properties.Settings",
                    new XElement("setting", new XAttribute("name", "CustomUpdatesStoragePath"), new XAttribute("serializeAs", "String"),
                        new XElement("value", updatesPath)))))).Save(Path.Combine(versionFolder, "LandeZaOpticsPro.exe.config"));
            return versionFolder;
        }

        /// <summary>
        /// The old version's program (the parent process) and the new one (the current process).
        /// </summary>
        private class InstallProcessHelper : IProcessHelper
        {
            private readonly string parent;
            private readonly string current;

            public InstallProcessHelper(string parent, string current)
            {
                this.parent = parent;
                this.current = current;
            }

            public string GetParentProcessFilePath() => this.parent;

            public string GetCurrentProcessFilePath() => this.current;

            public bool TryStart(string fileName, string arguments = null) => throw new NotSupportedException();

            public bool TryStartAndWaitCompletion(string fileName, string arguments, int timeout, bool runAsAdministrator) => throw new NotSupportedException();

            public bool TryStartAndWaitCompletion(string fileName, string arguments, int timeout, bool runAsAdministrator, out int errorCode) => throw new NotSupportedException();

            public bool TryKill(Process process) => throw new NotSupportedException();
        }

        /// <summary>
        /// An uninstall key that the user may not write.
        /// </summary>
        private class RefusedRegistryHandler : IDopUninstallRegistryHandler
        {
            public RefusedRegistryHandler(string requestFile)
            {
                this.SyncInstallationUpdateFilePath = requestFile;
            }

            public string SyncInstallationUpdateFilePath { get; }

            public RegistryKey GetDopUninstallRegistryKey() => throw new RestrictedPermissionsException("Need Elevation");

            public void UpdateDopUninstallRegistryKeyVersion(string version) => throw new RestrictedPermissionsException("Need Elevation");
        }
    }
}
