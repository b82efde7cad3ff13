/*
 * Runs one step of a version-to-version SQLite database upgrade, and gives that work its own
 * "DatabaseUpgrade" logger. Upgrade goes through a fixed sequence. It first checks that some
 * version reader sees a version in [FromVersion, ToVersion), then optionally copies the file
 * aside. Next it runs the subclass's DoUpgrade, stamps ToVersion into the file's user_version and
 * finally commits the write-ahead log through the shared database service. Subclasses supply the
 * version bounds and the schema work, and can use GetSqlConnection and DeprecateDOPMetadataTable
 * as helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using System.Globalization;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.DopCompatibility.Common
{
    public static class DatabaseUpgradeLogExtension
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILogger DatabaseUpgradeLogger = LoggerManager.Instance.GetLogger("DatabaseUpgrade");

        public static ILogger DatabaseUpgrade(this Log logHelper)
        {
            return DatabaseUpgradeLogger;
        }
    }

    public abstract class DbUpgraderBase : IDbUpgrader
    {
        /// <summary>
        /// Imported through MEF; MatchVersion tries the readers in order and stops at the first
        /// in-range version.
        /// </summary>
        private readonly IEnumerable<IDbVersionReader> versionReaders;
        private readonly IDopDatabaseService databaseService;

        public abstract long FromVersion { get; }

        public abstract long ToVersion { get; }

        protected abstract bool DoUpgrade(string path);

        [ImportingConstructor]
        protected DbUpgraderBase([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
        {
            if (versionReaders == null)
            {
                throw new ArgumentNullException("versionReaders");
            }
            if (databaseService == null)
            {
                throw new ArgumentNullException("databaseService");
            }

            this.versionReaders = versionReaders;
            this.databaseService = databaseService;
        }

        /// <summary>
        /// Resolved on each access through the extension method above, so every upgrader logs to
        /// the same "DatabaseUpgrade" logger.
        /// </summary>
        protected ILogger Logger
        {
            get { return Log.Helper.DatabaseUpgrade(); }
        }

        protected IDopDatabaseService DatabaseService
        {
            get { return databaseService; }
        }

        public bool Upgrade(ref string path, bool needBackup)
        {
            // A file whose version is outside this step's range is left untouched, with no backup
            // made.
            if (!MatchVersion(path))
            {
                return false;
            }

            if (needBackup)
            {
                BackupExistingDatabase(ref path, FromVersion);
            }

            // The version stamp and WAL commit only run when the subclass reports success; a false
            // result skips both and is returned as is.
            bool returnValue = DoUpgrade(path);
            if (returnValue)
            {
                Logger.Info("Upgrading database from version {0} to version {1}", FromVersion, ToVersion);
                try
                {
                    // UpgradeVersion logs and rethrows; the exception is caught here, so Upgrade
                    // returns false and CommitWAL is skipped, while DoUpgrade's changes stay in
                    // the file.
                    UpgradeVersion(path);
                }
                catch (Exception)
                {
                    return false;
                }
                databaseService.CommitWAL();
            }

            return returnValue;
        }

        /// <summary>
        /// The base version does not reassign the path; the ref parameter lets an override change
        /// which file the rest of Upgrade works on.
        /// </summary>
        public virtual void BackupExistingDatabase(ref string databaseFilePath, long version)
        {
            string backupDatabaseFilePath;
            // The suffix is the version number written with invariant culture, e.g. FromVersion 3
            // gives the suffix "3" whatever the machine's locale.
            FileHelper.Instance.CopyFileWithSuffix(databaseFilePath, databaseFilePath, version.ToString(CultureInfo.InvariantCulture), out backupDatabaseFilePath, false);
        }

        protected virtual bool MatchVersion(string path)
        {
            string connectionString = string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True", path);
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    try
                    {
                        foreach (IDbVersionReader versionReader in versionReaders)
                        {
                            long version;
                            // The range is half-open: with FromVersion 2 and ToVersion 3, a
                            // version of 2 matches but 3 does not. A reader that cannot read the
                            // version is skipped.
                            if (versionReader.TryReadVersion(connection, out version) && (version >= FromVersion) && (version < ToVersion)) 
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure to open the file or read its version is logged and treated as no
                // match.
                Logger.Error(e, "Unable to match database version");
            }

            return false;
        }

        private void UpgradeVersion(string path)
        {
            string connectionString = string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True", path);
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    try
                    {
                        using (SQLiteCommand versionCommand = new SQLiteCommand(connection))
                        { 
                            // Writing user_version records the new version in the file header,
                            // which is what lets the next upgrader's range check see it.
                            versionCommand.CommandText = string.Format("pragma main.user_version = {0};", ToVersion);
                            versionCommand.ExecuteNonQuery();
                        }
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Unable to upgrade database");
                throw;
            }
        }

        protected SQLiteConnection GetSqlConnection(String databasePath)
        {
            // Unlike the connections opened inside this class, this one enables foreign key
            // enforcement. It is returned unopened, and the caller must open and dispose it.
            String connectionString = String.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;foreign keys=True", databasePath);
            return new SQLiteConnection(connectionString);
        }

        protected void DeprecateDOPMetadataTable(SQLiteConnection conn)
        {
            using (SQLiteCommand command = new SQLiteCommand(conn))
            {
                // The update has no WHERE clause, so every row is flagged as out of date.
                command.CommandText = "update DOPMetadata SET IsUpToDate = 0";
                int nbRows = command.ExecuteNonQuery();
                Logger.Info("Deprecated {0} DOPMetadata rows", nbRows);
            }
        }
    }
}
