/*
 * Database upgrade steps from 850 to 900 and from 900 to 910, each built on DbUpgraderBase with
 * injected version readers and the database service. The 850 step reports success without changing
 * the file. The 900 step opens a SQLite connection on the given path and runs two UPDATE
 * statements in sequence on that connection.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using PelveNex.Logger.Aspects;

namespace LandeZa.OpticsPro.DopCompatibility.V9.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader900 : DbUpgraderBase
    {
        public override long FromVersion
        {
            get { return 850; }
        }

        public override long ToVersion
        {
            get { return 900; }
        }

        [ImportingConstructor]
        public DbUpgrader900([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        /// <summary>
        /// Reports success without opening the database at path.
        /// </summary>
        protected override bool DoUpgrade(string path)
        {
            return true;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader910 : DbUpgraderBase
    {
        public override long FromVersion
        {
            get { return 900; }
        }

        public override long ToVersion
        {
            get { return 910; }
        }

        [ImportingConstructor]
        public DbUpgrader910([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        [LogTiming]
        protected override bool DoUpgrade(string path)
        {
            // The finally block closes the connection even if an update throws. The exception
            // still propagates, so true is returned only after both updates succeed.
            using (var connection = this.GetSqlConnection(path))
            {
                connection.Open();
                try
                {
                    // The two updates touch different tables and do not depend on each other's
                    // results.
                    this.ResetProcessingStatus(connection);
                    this.UpgradeCanNotProcessReason(connection);
                }
                finally
                {
                    connection.Close();
                }
            }

            return true;
        }

        private void ResetProcessingStatus(System.Data.SQLite.SQLiteConnection connection)
        {
            // Items still marked Processing are put back to ProcessWaiting. Both enum values are
            // cast to int and formatted into the SQL text.
            var sql = string.Format("UPDATE DOPItem SET StoreProcessingStatus={0} WHERE StoreProcessingStatus={1}",
                                    (int)BatchStatus.ProcessWaiting,
                                    (int)BatchStatus.Processing);
            using (var cmd = new System.Data.SQLite.SQLiteCommand(connection) { CommandText = sql })
            {
                var linesAffected = cmd.ExecuteNonQuery();
                // The log line is written only when at least one row changed.
                if (linesAffected > 0)
                {
                    this.Logger.Info("Reseting processing statuses: {0} lines modified", linesAffected);
                }
            }
        }

        private void UpgradeCanNotProcessReason(System.Data.SQLite.SQLiteConnection conn)
        {
            using (var command = new System.Data.SQLite.SQLiteCommand(conn))
            {
                // Only bit 32 is cleared and the other bits are kept. For example, 37 (32 + 4 + 1)
                // becomes 5, and rows without bit 32 are not touched.
                command.CommandText = "UPDATE DOPMetadata SET StoreCannotProcessReason = (StoreCannotProcessReason & ~32)  where (StoreCannotProcessReason & 32) != 0"; // FilenotFound
                var linesAffected = command.ExecuteNonQuery();
                // The count is logged even when it is zero.
                this.Logger.Info("Upgraded {0} rows for StoreCannotProcessReason for FileNotFound", linesAffected);
            }
        }
    }
}
