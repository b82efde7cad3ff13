/*
 * Moves the database from version 750 to 751 by rewriting StoreCannotProcessReason bit flags in
 * DOPMetadata; any failure is logged and yields false.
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
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader751 : DbUpgraderBase
    {
        public override long FromVersion => 750;

        public override long ToVersion => 751;

        [ImportingConstructor]
        public DbUpgrader751([ImportMany] IEnumerable<IDbVersionReader> versionReaders , IDopDatabaseService databaseService)
            : base(versionReaders , databaseService) { }

        protected override bool DoUpgrade(string path)
        {
            try
            {
                // GetSqlConnection is inherited, and the using block disposes the connection even
                // when Open throws.
                using (var sqlConnection = GetSqlConnection(path))
                {
                    sqlConnection.Open();
                    try
                    {
                        UpgradeCanNotProcessReason(sqlConnection);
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

        private void UpgradeCanNotProcessReason(SQLiteConnection conn)
        {
            // Both statements reuse one command object, and only CommandText changes between the
            // two calls.
            using ( var cmd = new SQLiteCommand(conn))
            {
                // Clears bit 64 and keeps the other bits: 66 becomes 2, and a value of exactly 64
                // becomes 0.
                cmd.CommandText = "UPDATE DOPMetadata SET StoreCannotProcessReason = (StoreCannotProcessReason & ~64)  where (StoreCannotProcessReason & 64) != 0";
                var nb = cmd.ExecuteNonQuery();
                Logger.Info("Upgraded {0} rows for CanNotProcessReason for NotEnoughMemory" , nb);
                // Runs after the bit is cleared, so rows the first update left at 0 and rows that
                // were already 0 are both set to 128; NULL values do not match = 0 and stay NULL.
                cmd.CommandText = "UPDATE DOPMetadata SET StoreCannotProcessReason = 128 WHERE StoreCannotProcessReason = 0";
                nb = cmd.ExecuteNonQuery();
                Logger.Info("Upgraded {0} rows for CanNotProcessReason for UnknownError" , nb);
            }
        }
    }
}
