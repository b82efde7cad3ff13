using System;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.SQLite;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DbVersionReader : IDbVersionReader
    {
        private readonly Lazy<IDopDatabaseService> databaseService;

        [ImportingConstructor]
        public DbVersionReader(Lazy<IDopDatabaseService> databaseService)
        {
            this.databaseService = databaseService;
        }

        public bool TryReadVersion(IDbConnection connection, out long version)
        {
            // Preset so that paths returning false leave the service's current version in the out
            // value.
            version = this.databaseService.Value.CurrentDbVersion;
            // Only SQLite connections are read; any other connection returns false.
            if (!(connection is SQLiteConnection))
            {
                return false;
            }
            try
            {
                using (SQLiteCommand command = new SQLiteCommand((SQLiteConnection)connection))
                {
                    command.CommandText = "PRAGMA main.user_version";
                    object userVersion = command.ExecuteScalar();
                    // A stored value of 1 or 2 is reported as 700. A value of 0 is kept and
                    // returned as version 0 with true.
                    if (userVersion != null && (long)userVersion > 0L && (long)userVersion <= 2L)
                    {
                        userVersion = 700L;
                    }
                    // A non-numeric result makes TryParse set version to 0 before returning false.
                    if (userVersion != null && long.TryParse(userVersion.ToString(), out version))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed query or cast is logged as a warning and yields false.
                DatabaseLogExtension.Database(Log.Helper).Warn(ex, "Unable to read database version");
                return false;
            }
            return false;
        }
    }
}
