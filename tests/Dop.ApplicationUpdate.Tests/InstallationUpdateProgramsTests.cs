/*
 * Runs the update steps against a throwaway folder per test and checks what they leave behind: the
 * settings handler is driven in-process through a fake process helper, while the registry and
 * preset-folder programs are copied with the whole test output into an app-<version> folder and
 * started as separate processes. The registry tests share RegistryFolder, which is set for this
 * process in the static constructor and passed again to each child process; it is never deleted,
 * so keys one test writes remain for the others and for later runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Interfaces.Helpers;
using Microsoft.Win32;
using PelveNex.UI.Serialization;
using Solvanex.ApplicationUpdate;
using Solvanex.ApplicationUpdate.Interfaces;
using Solvanex.ApplicationUpdate.RegistryUpdate;
using Solvanex.ApplicationUpdate.Settings;
using Xunit;

namespace Dop.ApplicationUpdate.Tests
{
    /// <summary>
    /// The update programs that change the installation: 050's handler, built from the types its
    /// Main registers, and 059 and 076 run from their start on a folder the test makes. Under Mono
    /// the machine registry is kept in the folder MONO_REGISTRY_PATH names (read at the first
    /// registry access of the process; the programs started here inherit it).
    /// </summary>
    public class InstallationUpdateProgramsTests : IDisposable
    {
        /// <summary>
        /// One fixed folder for all tests and runs; Dispose does not remove it.
        /// </summary>
        private static readonly string RegistryFolder = Path.Combine(Path.GetTempPath(), "Dop.ApplicationUpdate.Tests.registry");

        private readonly string folder = Path.Combine(Path.GetTempPath(), "Dop.ApplicationUpdate.Tests", Guid.NewGuid().ToString("N"));

        static InstallationUpdateProgramsTests()
        {
            // Set once, before the first instance is built, so this process's registry calls use
            // RegistryFolder provided no registry access happened earlier.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryFolder);
        }

        public InstallationUpdateProgramsTests()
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
            // The old version's config holds the updates path and the new one's is empty, so the
            // assertion only passes if the handler copies it across.
            string oldVersion = this.WriteConfig("app-11.0.1", "/data/updates");
            string newVersion = this.WriteConfig("app-11.0.2", string.Empty);
            // The fake helper reports the old version's exe as the parent process and the new
            // version's as the current one, the pair the handler moves the setting between.
            var handler = new SettingsUpdateHandler(new InstallProcessHelper(Path.Combine(oldVersion, "LandeZaOpticsPro.exe"), Path.Combine(newVersion, "LandeZaOpticsPro.exe")));

            Assert.True(handler.HandleEvents(new[] { "--squirrel-updated", "11.0.2" }));

            // Single also fails the test if the new config ends up with more or fewer than one
            // value element.
            Assert.Equal("/data/updates", XDocument.Load(Path.Combine(newVersion, "LandeZaOpticsPro.exe.config")).Descendants("value").Single().Value);
        }

        [Fact]
        public void RegistryUpdateWritesTheNewVersionIntoTheUninstallKey()
        {
            // The test's uninstall key gets the product name and major version as DisplayName and
            // 11.0.1 as the old DisplayVersion; the check below reads back whatever key
            // DopUninstallRegistryHandler finds.
            using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = machine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{0D6B4F8E-TEST}"))
            {
                key.SetValue("DisplayName", new DopProductDescription().ProductNameAndMajorVersion);
                key.SetValue("DisplayVersion", "11.0.1");
            }

            this.RunFromItsStart("Solvanex.ApplicationUpdate.RegistryUpdate.exe", Path.Combine(this.folder, "app-11.0.2"), "--squirrel-updated 11.0.2.7");

            using (var key = new DopUninstallRegistryHandler(new DopProductDescription()).GetDopUninstallRegistryKey())
            {
                Assert.Equal("11.0.2", key.GetValue("DisplayVersion"));
            }
        }

        [Fact]
        public void RegistryUpdateLeavesTheRequestFileWhenTheKeyIsRefused()
        {
            // Inside this test's folder, so Dispose removes it with the rest.
            string requestFile = Path.Combine(this.folder, "NeedElevatedPrivilege");

            // A refused key still counts as handled: HandleEvents returns true and writes the
            // request file at SyncInstallationUpdateFilePath instead.
            Assert.True(new RegistryUpdateHandler(new RefusedRegistryHandler(requestFile)).HandleEvents(new[] { "--squirrel-updated", "11.0.2" }));

            // The request records the version and, as Process, the current process's first
            // command-line argument.
            var request = SerializationHelper.Deserialize<UpdateStructure>(File.ReadAllText(requestFile), null);
            Assert.Equal("11.0.2", request.Version);
            Assert.Equal(Environment.GetCommandLineArgs()[0], request.Process);
        }

        [Fact]
        public void PresetFoldersUpdateFixesSpacesAndRenamesThePresetFoldersToTheInstalledLanguage()
        {
            var product = new DopProductDescription();
            using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = machine.CreateSubKey(@"SOFTWARE\" + product.CompanyNameRegistry + @"\" + product.ProductNameAndMajorVersion))
            {
                // With this LangID stored under the product's key, the test expects the
                // Atmospheres preset folder to be renamed Ambiances.
                key.SetValue("LangID", "1036");
            }

            string install = Path.Combine(this.folder, "app-11.0.2");
            Directory.CreateDirectory(Path.Combine(install, "Presets", "Atmospheres"));
            // %20 in both a folder name and a file name inside it is expected to become a space.
            Directory.CreateDirectory(Path.Combine(install, "Doc%20Files"));
            File.WriteAllText(Path.Combine(install, "Doc%20Files", "read%20me.txt"), "x");

            this.RunFromItsStart("Solvanex.ApplicationUpdate.PresetFoldersUpdate.exe", install, "--squirrel-updated 11.0.2");

            Assert.True(Directory.Exists(Path.Combine(install, "Presets", "Ambiances")));
            Assert.False(Directory.Exists(Path.Combine(install, "Presets", "Atmospheres")));
            Assert.True(File.Exists(Path.Combine(install, "Doc Files", "read me.txt")));
            Assert.False(Directory.Exists(Path.Combine(install, "Doc%20Files")));
        }

        /// <summary>
        /// Installs the program in <paramref name="install"/> (this test's output holds it and what it
        /// loads, with the test facade of PresentationCore, without which Mono can't load the main
        /// program's settings) and runs it as the update does, by its full path.
        /// </summary>
        private void RunFromItsStart(string program, string install, string arguments)
        {
            // The whole test output is copied, so the program finds everything it loads beside it,
            // as in an installed version.
            CopyFolder(AppDomain.CurrentDomain.BaseDirectory, install);
            string exe = Path.Combine(install, program);
            // Under Mono the exe is started through the mono launcher, with its path quoted as the
            // first argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            // UseShellExecute must be false for the EnvironmentVariables set below to take effect;
            // with true, Process.Start refuses them.
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : string.Empty) + arguments) { UseShellExecute = false };
            // Given to the child explicitly as well, so it reads the same registry folder as this
            // process.
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = RegistryFolder;
            // The user registry of Mono (where the program keeps its user id) is under HOME.
            start.EnvironmentVariables["HOME"] = this.folder;
            using (var process = Process.Start(start))
            {
                // Waits at most 120000 ms, two minutes, and then requires an exit code of 0.
                Assert.True(process.WaitForExit(120000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        private static void CopyFolder(string source, string destination)
        {
            Directory.CreateDirectory(destination);
            foreach (var file in Directory.GetFiles(source))
            {
                // File.Copy without overwrite throws if a file of that name is already there;
                // folders and files the test made earlier are kept.
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)));
            }

            foreach (var subfolder in Directory.GetDirectories(source))
            {
                CopyFolder(subfolder, Path.Combine(destination, Path.GetFileName(subfolder)));
            }
        }

        private string WriteConfig(string version, string updatesPath)
        {
            // Writes a minimal config into one version folder with the single
            // CustomUpdatesStoragePath setting, the one value element the settings test reads
            // back.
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

            /// <summary>
            /// Starting and killing processes are unsupported, so a handler that tried either would
            /// fail the test.
            /// </summary>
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
                // The request is written to this path, while both registry members throw
                // RestrictedPermissionsException, as for a user without elevation.
                this.SyncInstallationUpdateFilePath = requestFile;
            }

            public string SyncInstallationUpdateFilePath { get; }

            public RegistryKey GetDopUninstallRegistryKey() => throw new RestrictedPermissionsException("Need Elevation");

            public void UpdateDopUninstallRegistryKeyVersion(string version) => throw new RestrictedPermissionsException("Need Elevation");
        }
    }
}
