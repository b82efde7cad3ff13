/*
 * Moves the database from version 751 to 800: adds an ExposureProgram column to DOPMetadata, calls
 * DeprecateDOPMetadataTable, then redeclares MeteringMode as INTEGER and clears its values. The
 * steps run in that order on one open connection, and an exception from any of them is logged and
 * reported as false instead of being thrown.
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
    public class DbUpgrader800 : DbUpgraderBase
    {
        public override long FromVersion => 751;

        public override long ToVersion => 800;

        [ImportingConstructor]
        public DbUpgrader800([ImportMany] IEnumerable<IDbVersionReader> versionReaders ,
            IDopDatabaseService databaseService)
            : base(versionReaders , databaseService)
        {
        }

        protected override bool DoUpgrade(string path)
        {
            try
            {
                using (var sqlConnection = GetSqlConnection(path))
                {
                    sqlConnection.Open();
                    try
                    {
                        AddExposureProgramColumn(sqlConnection);
                        DeprecateDOPMetadataTable( sqlConnection );
                        ChangeMeteringModeColumnType(sqlConnection);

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
                Logger.Error(e , "Unable to upgrade database from version {0} to version {1}" , FromVersion ,
                    ToVersion);
            }
            return false;

        }

        private void AddExposureProgramColumn(SQLiteConnection conn)
        {
            using (var cmd = new SQLiteCommand(conn))
            {
                cmd.CommandText = "ALTER TABLE DOPMetadata ADD ExposureProgram INTEGER;";
                cmd.ExecuteNonQuery();
                Logger.Info("Creating ExposureProgram column in table DOPMetadata");
            }
        }

        private void ChangeMeteringModeColumnType(SQLiteConnection conn)
        {
            using (var cmd = new SQLiteCommand(conn))
            {
                // Rewrites the stored CREATE TABLE text in sqlite_master instead of rebuilding the
                // table. Two REPLACE calls cover two exact spellings of the MeteringMode NVARCHAR
                // declaration, and any other spelling is left unchanged. All statements go through
                // one ExecuteNonQuery between BEGIN and COMMIT.
                cmd.CommandText = "BEGIN;\r\nPRAGMA writable_schema = 1;\r\nUPDATE sqlite_master SET SQL=REPLACE(SQL, 'MeteringMode NVARCHAR ( 2147483647 )', 'MeteringMode INTEGER') WHERE name='DOPMetadata';\r\nUPDATE sqlite_master SET SQL=REPLACE(SQL, '[MeteringMode] NVARCHAR (2147483647)', '[MeteringMode] INTEGER') WHERE name='DOPMetadata';\r\nPRAGMA writable_schema = 0;\r\nCOMMIT;";
                cmd.ExecuteNonQuery();
                Logger.Info("Changing MeteringMode type in table DOPMetadata");
            }

            using (var cmd = new SQLiteCommand(conn))
            {
                // Runs as a separate command after the schema edit and sets MeteringMode to NULL
                // on every row, so no text values from the old declaration stay in the column; the
                // logged count is the number of rows updated.
                cmd.CommandText = "update DOPMetadata SET MeteringMode = NULL";
                var nb = cmd.ExecuteNonQuery();
                Logger.Info("Settings a Null metering mode for all entries ({0})", nb);
            }
        }
    }
}
