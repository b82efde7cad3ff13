/*
 * Moves the database from version 1010 to 1030 in two passes. It first runs the inherited 1010
 * step that clears IsUpToDate on unsupported metadata. It then opens a fresh connection and adds
 * an IsMultiFrame column to Metadatas. An exception while adding the column is logged and turns
 * into a false result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using IDbVersionReader = LandeZa.OpticsPro.Interfaces.Database.IDbVersionReader;

namespace LandeZa.OpticsPro.DopCompatibility.V10.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader1030 : DbUpgrader1010
    {
        [ImportingConstructor]
        public DbUpgrader1030([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        public override long FromVersion
        {
            get { return 1010; }
        }

        public override long ToVersion
        {
            get { return 1030; }
        }

        protected override bool DoUpgrade(string path)
        {
            // The inherited step opens and closes its own connection before this method opens a
            // second one.
            base.DoUpgrade(path);

            using (SQLiteConnection connection = GetSqlConnection(path))
            {
                connection.Open();

                try
                {
                    AddIsMultiFrameColumn(connection);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to add IsMultiFrame column");
                    return false;
                }
                finally
                {
                    connection.Close();
                }
            }

            return true;
        }

        private void AddIsMultiFrameColumn(SQLiteConnection connection)
        {
            using (SQLiteCommand command = new SQLiteCommand(connection))
            {
                // NOT NULL with DEFAULT 0 lets SQLite add the column to a table that already has
                // rows, and each existing row gets 0. If the column already exists, SQLite raises
                // an error, which ends in the false return.
                command.CommandText = "ALTER TABLE Metadatas ADD IsMultiFrame BIT NOT NULL DEFAULT 0";
                command.ExecuteNonQuery();
                Logger.Info("Creating IsMultiFrame column in table Metadatas");
            }
        }
    }
}
