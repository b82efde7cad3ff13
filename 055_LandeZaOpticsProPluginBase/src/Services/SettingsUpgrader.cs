/*
 * A settings upgrade service that ignores both version arguments and calls Upgrade on this
 * assembly's settings, which copies the user values saved by the previous application version into
 * the current one.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PluginBase.Properties;
using PelveNex.Extensibility;
using LandeZa.Shared.Core.Aspects;

namespace LandeZa.OpticsPro.PluginBase.Services
{
    [LogInterfaceMethodCalls]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsUpgrader : ISettingsUpgrader
    {
        public void UpgradeSettings(Version previousVersion, Version currentVersion)
        {
            Settings.Default.Upgrade();
        }
    }
}
