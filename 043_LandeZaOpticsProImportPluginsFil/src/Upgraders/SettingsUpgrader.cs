/*
 * Carries the plugin's saved settings forward by calling Settings.Default.Upgrade, regardless of
 * the version arguments passed in.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Upgraders
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class SettingsUpgrader : ISettingsUpgrader, ISharedModule, IModuleBase, IExtension
	{
		public void UpgradeSettings(Version previousVersion, Version currentVersion)
		{
			Settings.Default.Upgrade();
		}
	}
}
