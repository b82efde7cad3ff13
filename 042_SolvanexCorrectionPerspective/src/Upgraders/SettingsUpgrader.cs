/*
 * On an application upgrade, copies the user settings stored for the previous version into the
 * current one through ApplicationSettingsBase.Upgrade; the two version arguments are not used.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Perspective.Properties;

namespace Solvanex.Correction.Perspective.Upgraders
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
