/*
 * Upgrades the database file from version 800 to 810. It adds two aperture columns to DOPMetadata,
 * turns its FormatName column into an integer StoreFormatName column, and clears that column in
 * every row. DoUpgrade does the schema work on one connection and the data reset on a second
 * connection opened afterwards, then reports success. An exception from any step leaves DoUpgrade
 * without returning true.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Common;
using System.Data.SQLite;

using PostSharp.Patterns.Diagnostics;

using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;

namespace LandeZa.OpticsPro.DopCompatibility.V8.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader810 : DbUpgraderBase
    {
        public override long FromVersion
        {
            get { return 800; }
        }

        public override long ToVersion
        {
            get { return 810; }
        }

        [ImportingConstructor]
        public DbUpgrader810([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        [Log]
        protected override bool DoUpgrade(string path)
        {
            using (var connection = GetSqlConnection(path))
            {
                connection.Open();
                try
                {
                    DeprecateDOPMetadataTable(connection);
                    AddmaxApertureColumns(connection);
                    ChangeFormatNameType(connection);
                }
                finally
                {
                    connection.Close();
                }
            }

            // A fresh connection is needed because the rename was made by editing sqlite_master
            // directly, and the first connection's cached schema does not show that edit. Only a
            // newly opened connection parses the rewritten definition and knows StoreFormatName.
            using (var connection = GetSqlConnection(path))
            {
                connection.Open();
                try
                {
                    ResetStoreFormatColumn(connection);
                }
                finally
                {
                    connection.Close();
                }
            }

            return true;
        }

        private void AddmaxApertureColumns(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                // Both ALTER statements run in one ExecuteNonQuery. If either column already
                // exists, SQLite rejects the statement and the exception ends the upgrade.
                command.CommandText = "ALTER TABLE DOPMetadata ADD MaxAperture FLOAT;" +
                                      "ALTER TABLE DOPMetadata ADD MaxApertureAlternate FLOAT;";
                command.ExecuteNonQuery();
                Logger.Info("Creating MaxAperture/MaxApertureAlternate column in table DOPMetadata");
            }
        }

        private void ChangeFormatNameType(SQLiteConnection conn)
        {
            using (var command = new SQLiteCommand(conn))
            {
                // Only the stored CREATE TABLE text is rewritten, not the row data. The two
                // REPLACE calls cover the column written with and without brackets, and a
                // definition matching neither is left unchanged.
                const string query = @"BEGIN;
PRAGMA writable_schema = 1;
UPDATE sqlite_master SET SQL=REPLACE(SQL, 'FormatName NVARCHAR ( 2147483647 )', 'StoreFormatName INTEGER') WHERE name='DOPMetadata';
UPDATE sqlite_master SET SQL=REPLACE(SQL, '[FormatName] NVARCHAR (2147483647)', '[StoreFormatName] INTEGER') WHERE name='DOPMetadata';
PRAGMA writable_schema = 0;
COMMIT;";

                command.CommandText = query;
                command.ExecuteNonQuery();
                Logger.Info("Changing FormatName type in table DOPMetadata");
            }
        }

        private void ResetStoreFormatColumn(SQLiteConnection conn)
        {
            using (var command = new SQLiteCommand(conn))
            {
                const string query = @"update DOPMetadata SET StoreFormatName = NULL";
                command.CommandText = query;
                int nb = command.ExecuteNonQuery();
                Logger.Info("Settings a Null FormatName mode for all entries ({0})", nb);
            }
        }
    }
}
