/*
 * Moves the database from version 1030 to 1042 by replacing each forward slash in Projects.Name
 * with a backslash. Any exception from the update is logged and DoUpgrade returns false. Otherwise
 * it returns true after the connection has been closed and disposed.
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
    public class DbUpgrader1042 : DbUpgraderBase
    {
        [ImportingConstructor]
        public DbUpgrader1042([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        public override long FromVersion
        {
            get { return 1030; }
        }

        public override long ToVersion
        {
            get { return 1042; }
        }

        protected override bool DoUpgrade(string path)
        {
            using (SQLiteConnection connection = GetSqlConnection(path))
            {
                connection.Open();

                try
                {
                    RemoveSlashesInProjectsName(connection);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to update project names");
                    return false;
                }
                finally
                {
                    connection.Close();
                }
            }

            return true;
        }

        private void RemoveSlashesInProjectsName(SQLiteConnection connection)
        {
            using (SQLiteCommand command = new SQLiteCommand(connection))
            {
                // The C# literal "\\" is a single backslash in the SQL text, so a name like A/B/C
                // becomes A\B\C. Names without slashes are unchanged, and a NULL name stays NULL.
                command.CommandText = "UPDATE Projects set Name = REPLACE(Name, '/', '\\')";
                command.ExecuteNonQuery();
                // The log line is written only after ExecuteNonQuery returns without throwing.
                Logger.Info("Replace / with \\ in project names");
            }
        }
    }
}
