using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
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
                    if (upgrader.NeedsUpgradedSettings)
                    {
                        try
                        {
                            // A failing upgrader is ignored so that the remaining upgraders still
                            // run and start-up goes on.
                            upgrader.UpgradeSettings();
                        }
                        catch
                        {
                            // Settings copy has failed
                        }
                    }
                }
            }
        }

        #endregion

        #region Private Fields

        private bool isInitialized;

        private IEnumerable<ISettingsUpgrader> settingsUpgraders;

        #endregion
    }
}
