/*
 * Acts as a shared module that upgrades stored settings. Whenever it is asked to upgrade, it calls
 * Settings.Default.Upgrade to carry settings over from a previous version, and it ignores both
 * version arguments.
 */
namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Services {
    using System;

    using LandeZa.OpticsPro.ImportPlugins.DopProjects.Properties;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;
    using System.ComponentModel.Composition;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader, ISharedModule {

        public void UpgradeSettings(Version previousVersion, Version currentVersion) {
            Settings.Default.Upgrade();
        }
    }
}
