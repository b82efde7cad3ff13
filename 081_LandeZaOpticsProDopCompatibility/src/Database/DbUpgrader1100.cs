/*
 * Database upgrader for the step from version 1050 to 1100. DoUpgrade reports success without
 * touching the database at path, and the version readers and database service are only passed on
 * to DbUpgraderBase.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using PostSharp.Extensibility;

namespace LandeZa.OpticsPro.DopCompatibility.V11.Database
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class DbUpgrader1100 : DbUpgraderBase
	{
		[ImportingConstructor]
		public DbUpgrader1100([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
			: base(versionReaders, databaseService)
		{
		}

		public override long FromVersion { get { return 1050; } }

		public override long ToVersion { get { return 1100; } }

		protected override bool DoUpgrade(string path)
		{
			return true;
		}
	}
}
