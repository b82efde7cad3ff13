/*
 * Upgrades this assembly's application settings whenever a version change is handled. Only when
 * the previous major version is 6 does it also point the database service at its default folder
 * and file name.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;

using LandeZa.OpticsPro.DopCompatibility.V6.Properties;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.DopCompatibility.V6
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class SettingsUpgrader : ISettingsUpgrader, ISharedModule
	{
		/// <summary>
		/// Held as Lazy, so the database service is created only when the version 6 path needs it.
		/// </summary>
		private readonly Lazy<IDopDatabaseService> databaseService;

		#region Constructors
		[ImportingConstructor]
		public SettingsUpgrader(Lazy<IDopDatabaseService> databaseService)
		{
			// A null service is rejected at construction rather than on first upgrade.
			if(databaseService == null) throw new ArgumentNullException("databaseService");
			this.databaseService = databaseService;
		}
		#endregion

		#region Privates Methods
		private void UpgradeDatabaseFolder()
		{
			string databaseFilePath = Path.Combine(databaseService.Value.DefaultDatabaseFolderPath, databaseService.Value.DefaultDatabaseFileName);
			databaseService.Value.SetDatabaseFullPath(databaseFilePath);
		}
		#endregion

		#region ISettingsUpgrader Members

		public void UpgradeSettings(Version previousVersion, Version currentVersion)
		{
			Settings.Default.Upgrade();

			if(previousVersion.Major == 6)
			{
				UpgradeDatabaseFolder();
			}
		}

		#endregion
	}
}
