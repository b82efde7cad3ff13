/*
 * Shared upgrader that carries the plugin's user-scoped settings forward with
 * ApplicationSettingsBase.Upgrade. Both version arguments are ignored, so every call performs the
 * same upgrade.
 */
using LandeZa.OpticsPro.Interfaces;

using PelveNex.Extensibility;

using System;
using System.ComponentModel.Composition;

namespace FileExport.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader, ISharedModule
    {
        
        #region ISettingsUpgrader Members

        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            FileExport.Properties.Settings.Default.Upgrade();
        }

        #endregion
    }
}
