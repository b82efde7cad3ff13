/*
 * Carries user settings over after a version change by calling ApplicationSettingsBase.Upgrade,
 * which pulls in the values saved by the previous application version. Both version arguments are
 * ignored.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Upgraders
{
	using System;
	using System.ComponentModel.Composition;
	using LandeZa.OpticsPro.Export.Lightroom.Properties;
	using LandeZa.OpticsPro.Interfaces;
	using PelveNex.Extensibility;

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
