/*
 * Shared part that, whenever the host asks it to upgrade settings, carries earlier saved settings
 * forward, ignoring both version arguments.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Watermark.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            Properties.Settings.Default.Upgrade();
        }
    }
}
