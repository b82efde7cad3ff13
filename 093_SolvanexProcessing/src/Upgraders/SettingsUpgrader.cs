/*
 * Carries application settings forward from the previously installed version through
 * ApplicationSettingsBase.Upgrade, exposed as a shared MEF service.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Diagnostics;
using Solvanex.Processing.Properties;

namespace Solvanex.Processing.Upgraders
{
    /// <summary>
    /// The shared creation policy makes the MEF container hand out a single instance.
    /// </summary>
    [Service]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        #region ISettingsUpgrader Members

        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            Settings.Default.Upgrade();
        }

        #endregion
    }
}
