/*
 * Tests two V9 upgraders. Each is built in its own MEF container from a type looked up by its full
 * name in the V9 assembly, with mocks composed as the exports it imports. The first test checks
 * the output settings, the import plugin and the sample deployment for a minor and then a major
 * version step. The second test checks that the catalogue path is left alone when the copy into
 * the default folder fails.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Compatibility;
using Moq;
using Xunit;
using MainSettings = LandeZa.OpticsPro.Properties.Settings;

namespace LandeZa.OpticsPro.DopCompatibility.Tests
{
    /// <summary>
    /// 069's settings upgrade: the main program's output settings saved before 9.0 are dropped; a
    /// major rise switches the import source to the file system and deploys the sample modules.
    /// </summary>
    public class SettingsUpgraderV9Tests
    {
        [Fact]
        public void OutputSettingsBefore9AreDroppedAndSamplesDeployedOnAMajorRise()
        {
            // No samples folder: the browsed path is left alone (its tree labels need WPF resources).
            var paths = Mock.Of<IApplicationPaths>(p => p.SamplesPath == Path.Combine(Path.GetTempPath(), "samples-" + Guid.NewGuid().ToString("N")));
            // A loose mock, so Deploy does nothing and its calls can be counted.
            var deploy = new Mock<IDeploySampleModulesHelper>();
            var container = new CompositionContainer(new TypeCatalog(typeof(V9.Database.DbUpgrader900).Assembly.GetType("LandeZa.OpticsPro.DopCompatibility.V9.Settings.SettingsUpgrader")));
            container.ComposeExportedValue(paths);
            container.ComposeExportedValue(Mock.Of<IDopProductDescription>());
            container.ComposeExportedValue(deploy.Object);
            var upgrader = container.GetExportedValue<ISettingsUpgrader>();
            // Reads the plugin base's static Default settings by reflection. The
            // ApplicationSettingsBase indexer then gets and sets values by property name.
            var pluginBaseSettings = (ApplicationSettingsBase)typeof(PluginBase.Services.SettingsUpgrader).Assembly.GetType("LandeZa.OpticsPro.PluginBase.Properties.Settings").GetProperty("Default").GetValue(null);
            // These are static settings shared by the whole process. The unchanged case runs
            // first, while the seeded values are still in place.
            MainSettings.Default.OutputSettings = "<saved by 9.0>";
            pluginBaseSettings["CurrentImportPlugin"] = "ExternalSelectionsImportPlugin";

            // From 9.0 to 9.5: nothing changes.
            upgrader.UpgradeSettings(new Version(9, 0), new Version(9, 5));
            Assert.Equal("<saved by 9.0>", MainSettings.Default.OutputSettings);
            Assert.Equal("ExternalSelectionsImportPlugin", pluginBaseSettings["CurrentImportPlugin"]);
            deploy.Verify(d => d.Deploy(), Times.Never);

            // From 8 to 9 the major version rises: the output settings are cleared, the import
            // plugin is switched and the samples are deployed once.
            upgrader.UpgradeSettings(new Version(8, 5), new Version(9, 0));
            Assert.Null(MainSettings.Default.OutputSettings);
            Assert.Equal("FileSystemImportPlugin", pluginBaseSettings["CurrentImportPlugin"]);
            deploy.Verify(d => d.Deploy(), Times.Once);
        }

        [Fact]
        public void Version9CatalogueStaysInUseWhenItCannotBeCopiedToTheDefaultFolder()
        {
            // A unique folder, so runs do not share files.
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "v9-db-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(root, "OpticsProDB.opdb"), "v9 catalogue");
            // A file stands where the default folder should be made, so the copy fails.
            File.WriteAllText(Path.Combine(root, "Default"), "");
            var database = new Mock<IDopDatabaseService>();
            database.SetupGet(d => d.DatabaseFolderPath).Returns(root);
            database.SetupGet(d => d.DatabaseFileName).Returns("OpticsProDB.opdb");
            // The default folder sits under the file named "Default", so no directory can be
            // created on that path.
            database.SetupGet(d => d.DefaultDatabaseFolderPath).Returns(Path.Combine(root, "Default", "Catalogue"));
            database.SetupGet(d => d.DefaultDatabaseFileName).Returns("OpticsProDB.opdb");
            // The exports composed below are there to satisfy the upgrader's imports.
            var container = new CompositionContainer(new TypeCatalog(typeof(V9.Database.DbUpgrader900).Assembly.GetType("LandeZa.OpticsPro.DopCompatibility.V9.SettingsUpgraderV9")));
            container.ComposeExportedValue(database.Object);
            container.ComposeExportedValue(Mock.Of<IApplicationPaths>(p => p.LocalApplicationDataPathLandeZa == root && p.LocalApplicationDataPathDop == root));
            container.ComposeExportedValue(Mock.Of<LandeZa.OpticsPro.Interfaces.Presets.IPresetService>());
            container.ComposeExportedValue(Mock.Of<PelveNex.Profiles.IProfilesConfig>());
            container.ComposeExportedValue(Mock.Of<Solvanex.Analytics.Interfaces.IAnalyticsService>());
            container.ComposeExportedValue(Mock.Of<PelveNex.Profiles.Interfaces.IProfilesDownloader>());
            container.ComposeExportedValue(Mock.Of<IAppStartupService>());
            container.ComposeExportedValue(Mock.Of<PelveNex.Interfaces.ITaskFactoryHelper>());

            container.GetExportedValue<ISettingsUpgrader>().UpgradeSettings(new Version(9, 5), new Version(10, 0));

            // The catalogue path is never set, so the version 9 catalogue stays in use where it
            // is.
            database.Verify(d => d.SetDatabaseFullPath(It.IsAny<string>()), Times.Never);
        }
    }
}
