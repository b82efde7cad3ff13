/*
 * Hooks into the host's settings upgrade step and always copies this plugin's user settings
 * forward from the previous version, whatever the version numbers.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace FacebookExport.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            FacebookExport.Properties.Settings.Default.Upgrade();
        }
    }
}
