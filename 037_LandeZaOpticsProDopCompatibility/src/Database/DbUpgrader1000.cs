/*
 * Upgrades a SQLite database from version 910 to 1000 by running three SQL scripts, held in
 * resources, in a fixed order on one open connection. DoUpgrade returns true when all three
 * scripts finish. If any script throws, the exception is logged and DoUpgrade returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.DopCompatibility.V10.Properties;
using LandeZa.OpticsPro.Interfaces;
using IDopDbService = LandeZa.OpticsPro.Interfaces.IDopDatabaseService;
using IDbVersionReader = LandeZa.OpticsPro.Interfaces.Database.IDbVersionReader;

namespace LandeZa.OpticsPro.DopCompatibility.V10.Database
{
    /// <summary>
    /// The Shared creation policy makes MEF hand out a single instance of this upgrader per
    /// container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader1000 : DbUpgraderBase
    {
        public override long FromVersion
        {
            get { return 910; }
        }

        public override long ToVersion
        {
            get { return 1000; }
        }

        [ImportingConstructor]
        public DbUpgrader1000([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDbService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        protected override bool DoUpgrade(string path)
        {
            // Open sits outside the try, so a failure to open the connection propagates as an
            // exception rather than becoming a false result.
            using (SQLiteConnection connection = GetSqlConnection(path))
            {
                connection.Open();

                try
                {
                    // The copy script runs only after the v10 schema script succeeds, and the
                    // cleanup script only after the copy succeeds. The first exception stops the
                    // chain, and later scripts do not run.
                    CreateNewSchema(connection);
                    CopyData(connection);
                    CleanupOldSchema(connection);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to upgrade v9 database");
                    return false;
                }
                finally
                {
                    // Close in finally runs even on the false return, and the using block then
                    // disposes the connection.
                    connection.Close();
                }
            }

            return true;
        }

        private void CreateNewSchema(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                Logger.Info("Creating v10 schema");
                // The whole resource text is set as one command and executed once.
                command.CommandText = Resources.DBSchema_v10;
                command.ExecuteNonQuery();
            }
        }

        private void CopyData(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                Logger.Info("Copying data to v10 schema");
                command.CommandText = Resources.DBUpdate;
                command.ExecuteNonQuery();
            }
        }

        private void CleanupOldSchema(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                Logger.Info("Cleaning up v9 schema");
                command.CommandText = Resources.DBCleanup;
                command.ExecuteNonQuery();
            }
        }
    }
}
