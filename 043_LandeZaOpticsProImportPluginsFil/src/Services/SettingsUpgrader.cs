/*
 * Reports whether saved plugin settings still need carrying forward and performs that step, using
 * a persisted flag.
 */
namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Services {
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Logger;
    using System.ComponentModel.Composition;

    /// <summary>
    /// MEF hands every importer this one shared instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader, ISharedModule, IModuleBase, IExtension {
        public bool NeedsUpgradedSettings {
            get {
                return Properties.Settings.Default.NeedUpgradeFSPluginsSettings;
            }
        }

        public void UpgradeSettings() {
            Properties.Settings.Default.Upgrade();
            // The flag is cleared only after Upgrade(), and Save() persists it, so
            // NeedsUpgradedSettings afterward reports false.
            Properties.Settings.Default.NeedUpgradeFSPluginsSettings = false;
            Properties.Settings.Default.Save();
        }
    }
}
