/*
 * Shared MEF settings upgrader. It ignores both version arguments and calls
 * Settings.Default.Upgrade, which copies the user's saved settings from the previous application
 * version into the current one.
 */
namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Upgraders
{
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Properties;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            Settings.Default.Upgrade();
        }
    }
}
