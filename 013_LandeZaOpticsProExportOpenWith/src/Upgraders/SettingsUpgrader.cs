/*
 * Exported as a shared MEF part. On upgrade it copies this plugin's user-scoped settings from the
 * previous installation via ApplicationSettingsBase.Upgrade, whatever versions are passed in.
 */
namespace LandeZa.OpticsPro.Export.OpenWith.Upgraders
{
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Interfaces;

    using LandeZa.OpticsPro.Export.OpenWith.Properties;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            Settings.Default.Upgrade();
        }
    }
}
