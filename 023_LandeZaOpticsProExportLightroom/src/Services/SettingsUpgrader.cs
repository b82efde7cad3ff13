using LandeZa.OpticsPro.Export.Lightroom.Properties;
using System.ComponentModel.Composition;
using PelveNex.Extensibility;


namespace LandeZa.OpticsPro.Export.Lightroom.Services
{
    /// <summary>
    /// Carries the user settings of a previous version of the plugin over to the current one.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : LandeZa.OpticsPro.Interfaces.ISettingsUpgrader
    {
        /// <summary>
        /// While this reads true, the host is expected to call UpgradeSettings.
        /// </summary>
        public bool NeedsUpgradedSettings
        {
            get { return Settings.Default.NeedsUpgradedSettings ; }
        }

        public void UpgradeSettings()
        {
            // Copies the values saved by the previous version into the current settings. The flag
            // is then cleared and saved, so the copy happens only once.
            Settings.Default.Upgrade();
            Settings.Default.NeedsUpgradedSettings = false;
            Settings.Default.Save();
        }
    }
}
