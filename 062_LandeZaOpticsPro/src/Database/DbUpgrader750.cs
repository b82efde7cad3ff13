/*
 * Upgrades a database from version 722 to 750 over a single connection. It adds a nullable
 * StorePixelFormat column and a non-null IsUpToDate flag, then brings negative StoreRotation
 * values into range. Backup and renaming come from the base class, because BackupExistingDatabase
 * is not overridden. Any exception, for example a column that already exists, is logged and gives
 * false, so the stored version stays 722. The statements do not share a transaction, so steps that
 * ran before a failure stay applied.
 */
using System;
using System.ComponentModel.Composition;
using System.Data.SQLite;

using PelveNex.Logger.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Database
{
    /// <summary>
    /// MEF shares one instance of this part within its container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader750 : DbUpgraderBase
    {
        public override long FromVersion
        {
            get
            {
                return 722;
            }
        }

        public override long ToVersion
        {
            get
            {
                return 750;
            }
        }

        [LogTiming]
        protected override bool DoUpgrade(ref string path)
        {
            try
            {
                var connStr = string.Format(
                    "data source=\"{0}\";synchronous=Off;useutf16encoding=True",
                    path);
                
                using (var conn = new SQLiteConnection(connStr))
                {
                    conn.Open();
                    try
                    {
                        // ALTER TABLE ADD throws when the column already exists, which stops the
                        // later steps and leads to the catch below.
                        this.CreateMetadataPixelFormatColumn(conn);
                        this.CreateMetadataIsUpToDateColumn(conn);
                        this.UpgradeRotation(conn);
                    }
                    finally
                    {
                        conn.Close();
                    }
                }

                Log.Helper.Database().Info(
                    "Upgrade database from version {0} to version {1}",
                    this.FromVersion,
                    this.ToVersion);
                return true;
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(
                    e,
                    "Unable to upgrade database from version {0} to version {1}",
                    this.FromVersion,
                    this.ToVersion);
            }

            return false;
        }

        private void CreateMetadataIsUpToDateColumn(SQLiteConnection conn)
        {
            using (var cmd = new SQLiteCommand(conn))
            {
                // SQLite only allows adding a NOT NULL column with a non-null default; existing
                // rows receive 0.
                cmd.CommandText = "ALTER TABLE DOPMetadata ADD IsUpToDate BIT DEFAULT 0 NOT NULL;";
                cmd.ExecuteNonQuery();
                Log.Helper.Database().Info("Creating IsUpToDate column in table DOPMetadata");
            }
        }

        private void CreateMetadataPixelFormatColumn(SQLiteConnection conn)
        {
            using (var cmd = new SQLiteCommand(conn))
            {
                // The new column is nullable, so existing rows hold NULL in it.
                cmd.CommandText = "ALTER TABLE DOPMetadata ADD StorePixelFormat INTEGER;";
                cmd.ExecuteNonQuery();
                Log.Helper.Database().Info("Creating StorePixelFormat column in table DOPMetadata");
            }
        }

        private void UpgradeRotation(SQLiteConnection conn)
        {
            using (var cmd = new SQLiteCommand(conn))
            {
                // Example: -1 becomes (-1+4)%4 = 3, -3 becomes 1 and -4 becomes 0; values of zero
                // or above are not selected.
                cmd.CommandText = "update DOPItem SET StoreRotation = (StoreRotation + 4) % 4 where StoreRotation<0";
                int count = cmd.ExecuteNonQuery();
                Log.Helper.Database().Info("Upgraded {0} rows for rotation", count);
            }
        }
    }
}
