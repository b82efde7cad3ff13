/*
 * Carries the user's stored dust settings forward from an earlier installed version by calling
 * Upgrade on the settings, whatever versions are passed in.
 */
using PelveNex.Extensibility;
using PostSharp.Aspects.Dependencies;
using LandeZa.OpticsPro.Interfaces;
using System;

using System.ComponentModel.Composition;

namespace Solvanex.Correction.Dust.Upgraders
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class SettingsUpgrader : ISettingsUpgrader
	{
		#region ISettingsUpgrader Membres

		public void UpgradeSettings(Version previousVersion, Version currentVersion)
		{
			Properties.Settings.Default.Upgrade();
		}

		#endregion
	}
}
