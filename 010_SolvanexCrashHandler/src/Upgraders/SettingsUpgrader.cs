namespace Solvanex.CrashHandler.Upgraders
{
    using System;
    using System.ComponentModel.Composition;

    using PelveNex.Extensibility;

    using LandeZa.OpticsPro.Interfaces;

    using Properties;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        #region ISettingsUpgrader Members

        /// <summary>
        ///   Gets called when the user upgrades to a new version of the program.<br />
        ///   This method should be used to migrate older settings from previous program versions.
        /// </summary>
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            // Copies user-scoped settings such as Email from the previous version's config. The
            // version arguments are ignored, so it runs on every upgrade.
            Settings.Default.Upgrade();
        }

        #endregion
    }
}
