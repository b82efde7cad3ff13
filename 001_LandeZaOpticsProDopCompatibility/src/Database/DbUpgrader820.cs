/*
 * Supplies the upgrade step from database version 810 to 820; this step makes no change to the
 * schema or the data.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using PostSharp.Patterns.Diagnostics;

using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;

namespace LandeZa.OpticsPro.DopCompatibility.V8.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader820 : DbUpgraderBase
    {
        public override long FromVersion
        {
            get { return 810; }
        }

        public override long ToVersion
        {
            get { return 820; }
        }

        [ImportingConstructor]
        public DbUpgrader820([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        [Log]
        protected override bool DoUpgrade(string path)
        {
            // Returns success without opening the file at path, so a database passes through this
            // step unchanged.
            return true;
        }
    }
}
