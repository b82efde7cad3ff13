using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using Moq;
using Xunit;
using FileSystemSettings = LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties.Settings;

namespace LandeZa.OpticsPro.DopCompatibility.Tests
{
    /// <summary>
    /// 037's settings upgrade: from 10.0-10.4.2 the folder last browsed (the CurrentPath of the
    /// previous version's user.config) becomes the file-system import plugin's LastBrowsedPath.
    /// </summary>
    public class SettingsUpgraderV10Tests
    {
        [Fact]
        public void LastBrowsedFolderOfAnEarlyVersion10IsKept()
        {
            var root = Path.Combine(Path.GetTempPath(), "settings-v10-" + Guid.NewGuid().ToString("N"));
            var previous = Directory.CreateDirectory(Path.Combine(root, "10.2")).FullName;
            File.WriteAllText(Path.Combine(previous, "user.config"),
                              "<configuration><userSettings><settings><setting name=\"CurrentPath\"><value>Photos/Trips</value></setting></settings></userSettings></configuration>");
            var paths = Mock.Of<IApplicationPaths>(p => p.PreferencesPath == Path.Combine(root, "11.0"));
            var container = new CompositionContainer(new TypeCatalog(typeof(V10.Database.DbUpgrader1000).Assembly.GetType("LandeZa.OpticsPro.DopCompatibility.V10.Settings.SettingsUpgrader")));
            container.ComposeExportedValue(paths);
            var upgrader = container.GetExportedValue<ISettingsUpgrader>();
            FileSystemSettings.Default.LastBrowsedPath = null;

            // 10.4.2 is past the limit: nothing is read.
            upgrader.UpgradeSettings(new Version(10, 4, 2), new Version(11, 0));
            Assert.Null(FileSystemSettings.Default.LastBrowsedPath);

            upgrader.UpgradeSettings(new Version(10, 2), new Version(11, 0));
            var lastBrowsed = FileSystemSettings.Default.LastBrowsedPath;
            Assert.Equal("dopdirectorylist", lastBrowsed.Scheme);
            // The stored path, as the upgrader names it: "localhost/" and the old path.
            Assert.Equal("localhost/Photos/Trips", lastBrowsed.ToString());
        }
    }
}
