/*
 * Moves the database from version 722 to 750: adds the StorePixelFormat and IsUpToDate columns to
 * DOPMetadata, then normalizes negative StoreRotation values in DOPItem. The three steps run in
 * order on one connection with no transaction around them, so a failure in a later step leaves
 * earlier changes applied, and the method logs it and returns false.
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
    public class DbUpgrader750 : DbUpgraderBase
    {
        public override long FromVersion => 722;

        public override long ToVersion => 750;

        [ImportingConstructor]
        public DbUpgrader750([ImportMany] IEnumerable<IDbVersionReader> versionReaders , IDopDatabaseService databaseService)
            : base(versionReaders , databaseService) { }

        protected override bool DoUpgrade(string path)
        {
            try
            {
                using (var sqlConnection = GetSqlConnection(path))
                {
                    sqlConnection.Open();
                    try
                    {
                        CreateMetadataPixelFormatColumn(sqlConnection);
                        CreateMetadataIsUpToDateColumn(sqlConnection);
                        UpgradeRotation(sqlConnection);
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
        private void CreateMetadataIsUpToDateColumn(SQLiteConnection conn)
        {
            using ( var cmd = new SQLiteCommand(conn))
            {
                // SQLite only lets ALTER TABLE add a NOT NULL column when it has a non-null
                // default, so every existing row gets IsUpToDate 0.
                cmd.CommandText = "ALTER TABLE DOPMetadata ADD IsUpToDate BIT DEFAULT 0 NOT NULL;";
                cmd.ExecuteNonQuery();
                Logger.Info("Creating IsUpToDate column in table DOPMetadata");
            }      
        }

        private void CreateMetadataPixelFormatColumn(SQLiteConnection conn)
        {
            using ( var cmd = new SQLiteCommand(conn))
            {
                // Adding a column that already exists throws, and DoUpgrade catches that and turns
                // it into false.
                cmd.CommandText = "ALTER TABLE DOPMetadata ADD StorePixelFormat INTEGER;";
                cmd.ExecuteNonQuery();
                Logger.Info("Creating StorePixelFormat column in table DOPMetadata");
            }      
        }

        private void UpgradeRotation(SQLiteConnection conn)
        {
            using (var cmd = new SQLiteCommand(conn))
            {
                // Worked values: -1 gives 3, -2 gives 2, -3 gives 1, -4 gives 0; the WHERE clause
                // leaves rows at 0 or above untouched.
                cmd.CommandText = "update DOPItem SET StoreRotation = (StoreRotation + 4) % 4 where StoreRotation<0";
                // ExecuteNonQuery returns the number of rows changed, and that count is logged.
                var nb = cmd.ExecuteNonQuery();
                Logger.Info("Upgraded {0} rows for rotation" , nb);
            }
        }
    }
}
