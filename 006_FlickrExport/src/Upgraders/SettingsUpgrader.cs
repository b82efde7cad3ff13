/*
 * Migrates the stored user settings through the standard ApplicationSettingsBase.Upgrade call
 * whenever the host asks for a settings upgrade.
 */
namespace FlickrExport.Upgraders
{
    using System;
    using System.ComponentModel.Composition;

    using PelveNex.Extensibility;

    using LandeZa.OpticsPro.Interfaces;

    using FlickrExport.Properties;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        /// <summary>
        /// Both version arguments are ignored, so the same upgrade runs for any pair of versions.
        /// </summary>
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            Settings.Default.Upgrade();
        }
    }
}
