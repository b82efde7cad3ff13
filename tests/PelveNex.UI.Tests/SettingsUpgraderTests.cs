using System;
using System.ComponentModel.Composition.Hosting;
using LandeZa.OpticsPro.Interfaces;
using Xunit;

namespace PelveNex.UI.Tests
{
    public class SettingsUpgraderTests
    {
        [Fact]
        public void UpgraderIsExportedAndKeepsTheSettings()
        {
            // The start-up upgrader service imports every ISettingsUpgrader (a TypeCatalog here:
            // the assembly also holds WPF controls, which Mono can't load).
            var container = new CompositionContainer(new TypeCatalog(typeof(SettingsUpgrader)));
            var upgrader = Assert.Single(container.GetExportedValues<ISettingsUpgrader>());

            upgrader.UpgradeSettings(new Version(1, 0), new Version(2, 0));

            Assert.True(PelveNex.UI.Properties.Settings.Default.ComparisonWithCrop);
        }
    }
}
