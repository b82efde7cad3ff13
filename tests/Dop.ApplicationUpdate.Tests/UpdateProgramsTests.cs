/*
 * Tests the two update handlers by calling HandleEvents with the arguments an update passes and
 * checking what they would have run. Process starts and Windows Installer steps go to recording
 * fakes. RecordingProcessRunner keeps each ProcessStartInfo. PluginPackage and InstalledPlugin
 * append to one shared list, so the order of uninstall and install can be checked. NoLightroom
 * stands in for Lightroom discovery and reports an empty list of versions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
using LandeZa.OpticsPro.Export.Lightroom.Service;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Msi;
using LandeZa.OpticsPro.Paths;
using Solvanex.ApplicationUpdate.LightroomPlugin;
using Solvanex.ApplicationUpdate.OclCheck;
using static PelveNex.Interop.Msi;
using Xunit;

namespace Dop.ApplicationUpdate.Tests
{
    /// <summary>
    /// Each update program's handler, built from the types its Main registers, on the setup
    /// argument the update passes.
    /// </summary>
    public class UpdateProgramsTests
    {
        [Fact]
        public void OclCheckStartsOclcheckBesideTheProgramOnUpdate()
        {
            // oclcheck.exe is outside the tree: the runner records the start instead of running it.
            var paths = new ApplicationPaths(new DopProductDescription());
            var runner = new RecordingProcessRunner();

            // HandleEvents returns true for the squirrel-updated flag followed by the new version
            // string.
            Assert.True(new OclCheckUpdateHandler(paths, runner).HandleEvents(new[] { "--squirrel-updated", "11.0.2" }));

            var start = Assert.Single(runner.Started);
            // The expected file name is the full path beside the program's executable folder, with
            // quotes around the whole path.
            Assert.Equal("\"" + Path.Combine(paths.ExecutablePath, "oclcheck.exe") + "\"", start.FileName);
            Assert.Equal("-c ocl64.cache", start.Arguments);
        }

        [Fact]
        public void LightroomPluginReplacesAnOlderInstalledPluginKeepingItsLanguage()
        {
            // msiexec and the plug-in package are Windows Installer's: the installed product and the
            // package record the steps instead of running them.
            var paths = new ApplicationPaths(new DopProductDescription());
            // The package and the installed product share this one list, so it records both steps
            // in the order they are called.
            var steps = new List<string>();
            var package = new PluginPackage(new Version(2, 0), steps);
            // The installed plug-in is 1.5 and the package is 2.0, so the installed one is older.
            // Its language 1036 is what the final assertion expects to come out as the fr-FR
            // transform.
            var installer = new LightroomPluginInstaller(new NoLightroom(), paths, new RecordingProcessRunner(), package, new InstalledPlugin(new Version(1, 5), 1036, steps));

            Assert.True(new LightroomPluginUpdateHandler(installer).HandleEvents(new[] { "--squirrel-updated", "11.0.2" }));

            // The shared list shows that the uninstall ran before the install.
            Assert.Equal(new[] { "uninstall", "install" }, steps);
            // The package gets the program's executable path and the transform for the installed
            // language, in this order.
            Assert.Equal(new[] { "OPTICS_PRO_PATH=\"" + Path.Combine(paths.ExecutablePath, "LandeZaOpticsPro.exe") + "\"", "TRANSFORMS=\":fr-FR.mst\"" }, package.Arguments);
        }

        private class NoLightroom : ILightroomDiscoveryService
        {
            public IEnumerable<IApplication> DiscoveredLightroomVersions => Enumerable.Empty<IApplication>();

            public void InitService()
            {
            }

            public bool CanCloseService() => true;

            public void CloseService()
            {
            }
        }

        private class PluginPackage : IMsiPackage
        {
            private readonly List<string> steps;

            public PluginPackage(Version version, List<string> steps)
            {
                this.Version = version;
                this.steps = steps;
            }

            public Version Version { get; }

            /// <summary>
            /// This stays null until Install runs. ToArray then copies the enumerable, so the test
            /// can compare the arguments after the call.
            /// </summary>
            public string[] Arguments { get; private set; }

            public void Install(IProcessRunner processRunner, IEnumerable<string> arguments)
            {
                this.steps.Add("install");
                this.Arguments = arguments.ToArray();
            }
        }

        private class InstalledPlugin : IMsiProduct
        {
            private readonly List<string> steps;

            public InstalledPlugin(Version version, int language, List<string> steps)
            {
                this.Version = version;
                this.Language = language;
                this.steps = steps;
            }

            public Version Version { get; }

            public int Language { get; }

            public void Uninstall(IProcessRunner processRunner) => this.steps.Add("uninstall");

            /// <summary>
            /// Always reports the default install state. The test does not vary it.
            /// </summary>
            public INSTALLSTATE GetState() => INSTALLSTATE.INSTALLSTATE_DEFAULT;
        }

        private class RecordingProcessRunner : IProcessRunner
        {
            /// <summary>
            /// Each requested start, in call order. Nothing is actually run.
            /// </summary>
            public List<ProcessStartInfo> Started { get; } = new List<ProcessStartInfo>();

            public void Execute(ProcessStartInfo startInfo) => this.Started.Add(startInfo);
        }
    }
}
