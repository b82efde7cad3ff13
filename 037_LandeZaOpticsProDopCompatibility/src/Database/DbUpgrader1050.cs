/*
 * Moves the database from version 1042 to 1050. It adds ApplicationPath and
 * ProjectTypeDiscriminator columns to Projects, then clears IsUpToDate on Metadatas rows whose
 * BodyId is 17001. The three statements run in that order on one connection. The first exception
 * stops the rest, is logged, and makes DoUpgrade return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;

namespace LandeZa.OpticsPro.DopCompatibility.V10.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader1050 : DbUpgraderBase
    {
        [ImportingConstructor]
        public DbUpgrader1050([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        public override long FromVersion
        {
            get { return 1042; }
        }

        public override long ToVersion
        {
            get { return 1050; }
        }

        protected override bool DoUpgrade(string path)
        {
            using (var connection = GetSqlConnection(path))
            {
                connection.Open();

                try
                {
                    AddApplicationPathColumn(connection);
                    AddProjectTypeDiscriminatorColumn(connection);

                    // The metadata reset runs after both column additions, so a failed ALTER means
                    // no metadata row is reset. The same catch covers this reset, so its failures
                    // are logged under the column message.
                    ResetLandeZaOneMetadata(connection);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to add the new ApplicationPath and ProjectTypeDiscriminator columns to the Projects table.");

                    return false;
                }
                finally
                {
                    connection.Close();
                }
            }

            return true;
        }

        private void AddApplicationPathColumn(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                // The column is declared NULL with no default, so rows already in Projects get
                // NULL for ApplicationPath.
                command.CommandText = "ALTER TABLE Projects ADD [ApplicationPath] NVARCHAR NULL";
                command.ExecuteNonQuery();
                Logger.Info("The column ApplicationPath was created successfully in the Projects table.");
            }
        }

        private void AddProjectTypeDiscriminatorColumn(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                // SQLite only adds a NOT NULL column when it has a non-null default, and here each
                // existing project gets 'EFDOPProjectList'.
                command.CommandText = @"ALTER TABLE Projects ADD [ProjectTypeDiscriminator] NVARCHAR NOT NULL DEFAULT 'EFDOPProjectList'";
                command.ExecuteNonQuery();
                Logger.Info("The column ProjectTypeDiscriminator was created successfully in the Projects table.");
            }
        }

        private void ResetLandeZaOneMetadata(SQLiteConnection connection)
        {
            using (SQLiteCommand command = new SQLiteCommand(connection))
            {
                // Rows with any other BodyId, or a NULL BodyId, keep their IsUpToDate value.
                command.CommandText = "UPDATE Metadatas SET IsUpToDate = 0 WHERE BodyId = 17001";
                command.ExecuteNonQuery();
                Logger.Info("LandeZa One images metadata reset");
            }
        }
    }
}
