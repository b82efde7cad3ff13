namespace Solvanex.Correction.ColorRendering.Services {
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Interfaces;

    using Solvanex.Correction.ColorRendering.Properties;

    /// <summary>
    /// Class for the settings upgrader service
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        /// <summary>
        /// Upgrades the previously saved settings.
        /// 
        /// Settings are copied to be consumed later on 
        /// </summary>
        /// <param name="previousVersion">The previous version.</param>
        /// <param name="currentVersion">The current version.</param>
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            // Copies the user settings saved by the previous version into the current store; both
            // version arguments are ignored, so it behaves the same for any pair.
            Settings.Default.Upgrade();
        }
    }
}
