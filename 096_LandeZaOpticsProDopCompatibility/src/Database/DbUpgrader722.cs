/*
 * Moves the database from version 700 to 722 by clearing one StoreCannotProcessReason code on
 * metadata rows whose images are at least 256 by 256. Opening the connection and running the
 * update both sit inside one try, so any failure is logged and reported as false rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.DopCompatibility.V7.Database
{
    /// <summary>
    /// MEF shares one instance of this part per container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader722 : DbUpgraderBase
    {
        public override long FromVersion => 700;

        public override long ToVersion => 722;

        [ImportingConstructor]
        public DbUpgrader722([ImportMany] IEnumerable<IDbVersionReader> versionReaders , IDopDatabaseService databaseService)
            : base(versionReaders , databaseService) { }

        protected override bool DoUpgrade(string databaseFilePath)
        {
            try
            {
                using (var sqlConnection = GetSqlConnection(databaseFilePath))
                {
                    sqlConnection.Open();
                    try
                    {
                        UpgradeCannotProcessReason(sqlConnection);
                        // The finally block closes the connection before this true reaches the
                        // caller.
                        return true;
                    }
                    finally
                    {
                        sqlConnection.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e , "Unable to upgrade database from version {0} to version {1}" , FromVersion , ToVersion);
            }

            return false;
        }

        private void UpgradeCannotProcessReason(SQLiteConnection conn)
        {
           using ( var cmd = new SQLiteCommand(conn))
           {
                // Only rows whose code is exactly 2 and whose Height and Width are both 256 or
                // more become NULL; a 200 by 300 row keeps its 2.
                cmd.CommandText = "update DOPMetadata SET StoreCannotProcessReason = null where StoreCannotProcessReason==2 and Height>=256 and Width>=256";
                var nb = cmd.ExecuteNonQuery();
                Logger.Info("Upgraded {0} rows for cannot process reason" , nb);
           }
        }
    }
}
