/*
 * Checks the photo-editor export, the discovery of installed versions and the plug-in installer.
 * Each test gets a temporary folder with a Plug-ins/Export subfolder; the mocked application paths
 * point at that folder, so discovery looks for its helper there. The discovery tests write a shell
 * script under the helper's file name that prints given lines and exits with a given code, which
 * needs sh and chmod on the machine. The export test records the process start instead of running
 * it and reads the arguments file it names; the installer test switches mock answers between calls
 * to see when the package is installed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
using LandeZa.OpticsPro.Export.Lightroom.Plugin;
using LandeZa.OpticsPro.Export.Lightroom.Service;
using LandeZa.OpticsPro.Export.Lightroom.Session;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Msi;
using LandeZa.OpticsPro.Interfaces.Processing;
using Moq;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.ProcessingChecker;
using Solvanex.Export.Interfaces.Tasks;
using Xunit;
using static PelveNex.Interop.Msi;

namespace LightroomExport.Tests
{
    /// <summary>
    /// G8 and G9: the export runs Lightroom's helper programs, the discovery reads the installed
    /// versions from lightroom-versions.exe, and the plug-in is installed through its package.
    /// </summary>
    public class LightroomExportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lightroom-tests-" + Guid.NewGuid().ToString("N"));

        public LightroomExportTests()
        {
            // Creating the nested path also creates the test folder itself.
            Directory.CreateDirectory(Path.Combine(this.folder, "Plug-ins", "Export"));
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void Originals_go_to_lightroom_export_through_an_arguments_file()
        {
            var item = new Mock<ILightroomItem>();
            item.Setup(x => x.SourcePath).Returns("/photos/IMG 1.cr2");
            var session = (ILightroomSession)new LightroomSessionFactory().Create(new[] { item.Object });
            // Version 7.2 becomes the "--lr-version=7.2" line of the arguments file.
            session.Application = new Application("/opt/lr/Lightroom.exe", "Lightroom Classic", new Version(7, 2));
            session.ExportOriginalImages = true;
            var runner = new RecordingProcessRunner();
            var status = new Mock<IExportStatusService> { DefaultValue = DefaultValue.Mock };
            var factory = new LightroomTaskFactory(status.Object, Mock.Of<IProcessingService>(), Mock.Of<IProcessingChecker>(), Mock.Of<INoiseCorrectionHelper>(), runner, Mock.Of<IDescription>());

            IExportTask task = factory.Create(session);
            task.Execute();

            Assert.True(task.WaitForCompletion(5000));
            ProcessStartInfo start = Assert.Single(runner.Started);
            // The helper is expected next to the assembly that holds the task factory.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(typeof(LightroomTaskFactory).Assembly.Location), "lightroom-export.exe"), start.FileName);
            // The whole Arguments string must be this one quoted flag; if it isn't, the group is
            // empty and reading the file fails.
            string argumentsFile = Regex.Match(start.Arguments, "^--args-file=\"(.+)\"$").Groups[1].Value;
            // The arguments file is removed even when the assertion fails.
            try
            {
                // The version first, then one line per original; no weak-export mode for originals.
                Assert.Equal(new[] { "--lr-version=7.2", "--export-file=/photos/IMG 1.cr2" }, File.ReadAllLines(argumentsFile));
            }
            finally
            {
                File.Delete(argumentsFile);
            }
        }

        [Fact]
        public void The_discovery_reads_each_installed_version_from_the_helper_output()
        {
            // Inside the script's double quotes, \" prints as a plain quote, so the first line
            // reads 6.0: "Lightroom 6", "/opt/LR6/lightroom.exe".
            this.WriteHelper(0,
                "6.0: \\\"Lightroom 6\\\", \\\"/opt/LR6/lightroom.exe\\\"",
                "not a version line",
                "7.2.1: \\\"Lightroom Classic\\\", \\\"/opt/LR7/Lightroom.exe\\\"");

            IApplication[] versions = this.Discover();

            // The line without a version is skipped, and 7.2.1 keeps all three parts.
            Assert.Equal(new[] { new Version(6, 0), new Version(7, 2, 1) }, versions.Select(x => x.Version).ToArray());
            Assert.Equal(new[] { "Lightroom 6", "Lightroom Classic" }, versions.Select(x => x.DisplayName).ToArray());
            // File names come back lower-cased, so /opt/LR7/Lightroom.exe reads as
            // /opt/lr7/lightroom.exe.
            Assert.Equal(new[] { "/opt/lr6/lightroom.exe", "/opt/lr7/lightroom.exe" }, versions.Select(x => x.FileName).ToArray());
        }

        [Fact]
        public void A_failing_helper_means_no_lightroom()
        {
            // A non-zero exit code of 3 discards the output even though it holds a valid version
            // line.
            this.WriteHelper(3, "7.2: \\\"Lightroom Classic\\\", \\\"/opt/LR7/Lightroom.exe\\\"");

            Assert.Empty(this.Discover());
        }

        [Fact]
        public void The_plugin_is_installed_only_where_lightroom_is_and_the_plugin_is_not()
        {
            var discovery = new Mock<ILightroomDiscoveryService>();
            discovery.Setup(x => x.DiscoveredLightroomVersions).Returns(new IApplication[0]);
            var product = new Mock<IMsiProduct>();
            // UNKNOWN state means the plug-in is not installed.
            product.Setup(x => x.GetState()).Returns(INSTALLSTATE.INSTALLSTATE_UNKNOWN);
            var package = new Mock<IMsiPackage>();
            var runner = new RecordingProcessRunner();
            // The same installer is reused across three calls while the mocks' answers change.
            var installer = new LightroomPluginInstaller(discovery.Object, this.Paths(), runner, package.Object, product.Object);

            // With no versions discovered, nothing is installed.
            installer.InstallIfNeeded();
            package.Verify(x => x.Install(It.IsAny<IProcessRunner>(), It.IsAny<IEnumerable<string>>()), Times.Never());

            // One version found while the product is still not installed, so the next call must
            // install.
            discovery.Setup(x => x.DiscoveredLightroomVersions).Returns(new IApplication[] { new Application("/opt/LR7/Lightroom.exe") });
            installer.InstallIfNeeded();

            package.Verify(x => x.Install(runner, It.Is<IEnumerable<string>>(a => a.First() == "OPTICS_PRO_PATH=\"" + Path.Combine(this.folder, "LandeZaOpticsPro.exe") + "\"")), Times.Once());

            // DEFAULT state means installed, so the count must stay at one install.
            product.Setup(x => x.GetState()).Returns(INSTALLSTATE.INSTALLSTATE_DEFAULT);
            installer.InstallIfNeeded();
            package.Verify(x => x.Install(It.IsAny<IProcessRunner>(), It.IsAny<IEnumerable<string>>()), Times.Once());
        }

        /// <summary>
        /// Only ExecutablePath is set, and it points at the test folder.
        /// </summary>
        private IApplicationPaths Paths()
        {
            var paths = new Mock<IApplicationPaths>();
            paths.Setup(x => x.ExecutablePath).Returns(this.folder);
            return paths.Object;
        }

        /// <summary>
        /// InitService runs the discovery, so the version list is read only after it.
        /// </summary>
        private IApplication[] Discover()
        {
            var discovery = new LightroomDiscoveryService(this.Paths());
            discovery.InitService();
            return discovery.DiscoveredLightroomVersions.ToArray();
        }

        /// <summary>
        /// Stands in for lightroom-versions.exe (outside the tree): a script printing the given
        /// lines and exiting with the given code.
        /// </summary>
        private void WriteHelper(int exitCode, params string[] lines)
        {
            string helper = Path.Combine(this.folder, "Plug-ins", "Export", "lightroom-versions.exe");
            // Each line becomes its own echo command, then the script exits with the given code.
            File.WriteAllText(helper, "#!/bin/sh\n" + string.Concat(lines.Select(l => "echo \"" + l + "\"\n")) + "exit " + exitCode + "\n");
            // WaitForExit makes sure the script is executable before discovery runs it.
            Process.Start("chmod", "+x \"" + helper + "\"").WaitForExit();
        }

        private class RecordingProcessRunner : IProcessRunner
        {
            public List<ProcessStartInfo> Started { get; } = new List<ProcessStartInfo>();

            /// <summary>
            /// Records the start info and launches nothing.
            /// </summary>
            public void Execute(ProcessStartInfo startInfo) => this.Started.Add(startInfo);
        }
    }
}
