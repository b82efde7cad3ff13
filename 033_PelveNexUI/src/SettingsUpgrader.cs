/*
 * Shared-policy settings upgrader that ignores both version arguments and always migrates this
 * assembly's user settings from the previous install via Settings.Upgrade.
 */
using LandeZa.OpticsPro.Interfaces;
using System;
using System.ComponentModel.Composition;

namespace PelveNex.UI
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            PelveNex.UI.Properties.Settings.Default.Upgrade();
        }
    }
}
