/*
 * Carries user-scoped settings forward after a version change by calling Upgrade on the shared
 * Settings instance; both version arguments go unused.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.WhiteBalance.Properties;

namespace Solvanex.Correction.WhiteBalance.Services
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            // Upgrade copies the user values stored by the previous application version into the
            // current settings.
            Settings.Default.Upgrade();
        }
    }
}
