/*
 * Supplies the upgrade step from database version 830 to 850, which leaves the file untouched.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;

namespace LandeZa.OpticsPro.DopCompatibility.V8.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader850 : DbUpgraderBase
    {
        public override long FromVersion
        {
            get { return 830; }
        }

        public override long ToVersion
        {
            get { return 850; }
        }

        [ImportingConstructor]
        public DbUpgrader850([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        protected override bool DoUpgrade(string path)
        {
            // Unlike the 810 step, this override carries no Log attribute; it does no work and
            // always reports success.
            return true;
        }
    }
}
