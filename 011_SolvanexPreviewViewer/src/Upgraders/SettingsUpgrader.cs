/*
 * Carries user settings forward by calling Upgrade on the default Settings; both version arguments
 * are ignored.
 */
using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces;
using Solvanex.Preview.Viewer.Properties;

namespace Solvanex.Preview.Viewer.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            Settings.Default.Upgrade();
        }
    }
}
