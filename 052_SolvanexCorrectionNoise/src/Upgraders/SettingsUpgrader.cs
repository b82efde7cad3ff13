/*
 * When the application version changes, user settings carried over from the previous installation
 * are pulled into Settings by ApplicationSettingsBase.Upgrade; the version arguments do not change
 * what happens.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Noise.Properties;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Noise.Upgraders
{
    [PartCreationPolicy (CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader, ISharedModule
    {
        public void UpgradeSettings (Version previousVersion, Version currentVersion)
        {
            Settings.Default.Upgrade ();
        }
    }
}
