using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Crop.Services
{
	/// <summary>
	/// Perform the crop settings migration.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class SettingsUpgrader: ISettingsUpgrader
	{
		/// <summary>
		/// Do upgrade operation.
		/// </summary>
		/// <param name="previousVersion">Previous version.</param>
		/// <param name="currentVersion">Current version.</param>
		public void UpgradeSettings(Version previousVersion, Version currentVersion)
		{
			// Upgrade copies the values saved by the earlier install into the current settings;
			// the version arguments are not used.
			Properties.Settings.Default.Upgrade();
		}
	}
}
