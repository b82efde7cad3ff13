using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Services
{
    /// <summary>
    /// Upgrade service of the current DOP Application
    /// </summary>
    [ServiceInitOrder(10)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class UpgraderService : IService
    {
        public void InitService()
        {
            // InitService may run only once; a second call throws.
            if (isInitialized)
                throw new Exception("Service already initialized");

            settingsUpgraders = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModules<ISettingsUpgrader>();
            isInitialized = true;

            UpgradeAllSettingsIfNeeded();
        }

        /// <summary>
        /// Check if process module can be closed
        /// </summary>
        /// <returns>True if process module can be closed</returns>
        public bool CanCloseService()
        {
            return true;
        }

        /// <summary>
        /// Close process module
        /// </summary>
        public void CloseService()
        {
        }

        #region ISettingsUpgrader related

        /// <summary>
        /// Upgrade setting if needed
        /// </summary>
        private void UpgradeAllSettingsIfNeeded()
        {
            if (settingsUpgraders != null)
            {
                // Each upgrader checks its own need and runs in turn.
                foreach (var upgrader in settingsUpgraders)
                {
                    if (this.NeedsUpgradedSettings)
                    {
                        try
                        {
                            // A failing upgrader is ignored so that the remaining upgraders still
                            // run and start-up goes on.
                            upgrader.UpgradeSettings(this.previousVersion, this.currentVersion);
                        }
                        catch
                        {
                            // Settings copy has failed
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when this version has no saved settings yet (no user.config in its preferences
        /// folder) and an older version has some: previousVersion is then the highest older
        /// version folder beside it that holds a user.config. Read once, at the first call.
        /// </summary>
        private bool NeedsUpgradedSettings
        {
            get
            {
                if (!this.upgradeChecked)
                {
                    this.upgradeChecked = true;
                    this.previousVersion = this.FindPreviousVersion();
                }

                return this.previousVersion != null;
            }
        }

        private Version FindPreviousVersion()
        {
            string preferencesPath = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<IApplicationPaths>().PreferencesPath;
            string versionsFolder = Path.GetDirectoryName(preferencesPath);
            if (!Version.TryParse(Path.GetFileName(preferencesPath), out this.currentVersion)
                || File.Exists(Path.Combine(preferencesPath, UserConfigFileName))
                || !Directory.Exists(versionsFolder))
            {
                return null;
            }

            Version found;
            return Directory.GetDirectories(versionsFolder)
                .Where(folder => File.Exists(Path.Combine(folder, UserConfigFileName)))
                .Select(folder => Version.TryParse(Path.GetFileName(folder), out found) ? found : null)
                .Where(version => version != null && version < this.currentVersion)
                .OrderByDescending(version => version)
                .FirstOrDefault();
        }

        #endregion

        #region Private Fields

        private const string UserConfigFileName = "user.config";

        private bool upgradeChecked;

        private Version previousVersion;

        private Version currentVersion;

        private bool isInitialized;

        private IEnumerable<ISettingsUpgrader> settingsUpgraders;

        #endregion
    }
}
