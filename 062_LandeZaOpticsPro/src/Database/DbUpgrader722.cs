/*
 * Upgrades a database from version 700 to 722 and, during backup, may also relocate it.
 * BackupExistingDatabase runs inside the base Upgrade before DoUpgrade and chooses by folder. A
 * file in the old ApplicationData storage folder causes every file of that folder to be copied
 * into the current default folder; the copy is then backed up with a version suffix and renamed to
 * OpticsProDB.opdb. A file in any other custom folder is backed up and renamed where it is. A file
 * already in the current default folder is left untouched. DoUpgrade then clears one metadata
 * value over its own connection, and the by-reference path carries the final location back to the
 * caller.
 */
using System;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using System.IO;

using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.Extensibility;
using PelveNex.Logger.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Database
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// MEF shares one instance of this part within its container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader722 : DbUpgraderBase
    {
        /// <summary>
        /// Name every upgraded database file ends up with; it matches the constant in the base
        /// class.
        /// </summary>
        private const string DBFile = "OpticsProDB.opdb";

        /// <summary>
        /// Resolved when the instance is built; it supplies the current default folder that the
        /// relocation targets.
        /// </summary>
        private readonly IDopDatabaseService databaseService =
            ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopDatabaseService>();

        public DbUpgrader722()
        {
            // Stored through the internal setter that this class overrides, because the base
            // setter throws NotSupportedException.
            PreviousDefaultDatabaseFolderPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "LandeZa Labs",
                "LandeZa Optics Pro",
                "Storage");
        }

        public override long FromVersion
        {
            get
            {
                return 700;
            }
        }

        public override long ToVersion
        {
            get
            {
                return 722;
            }
        }

        public override string PreviousDefaultDatabaseFolderPath { get; internal set; }

        public override void BackupExistingDatabase(ref string databasePath, long version)
        {
            var newDataFilePath = databasePath;
            try
            {
                // The directory test is an exact string comparison, so a path spelled differently
                // for the same folder falls through to the next test.
                if (Path.GetDirectoryName(databasePath) == this.PreviousDefaultDatabaseFolderPath)
                {
                    newDataFilePath = UpgradeFromDefaultPath(ref databasePath, version);
                }
                else if (Path.GetDirectoryName(databasePath) != databaseService.DefaultDatabaseFolderPath)
                {
                    newDataFilePath = UpgradeFromCustomPath(ref databasePath, version);
                }
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error(e, "could not move files from previous storage folder to new one");
                // After logging, the exception propagates out of the base Upgrade, so no rename,
                // upgrade or version stamp follows.
                throw e;
            }

            // Callers get the relocated path; when no branch ran, the path is unchanged.
            databasePath = newDataFilePath;
        }

        [LogTiming]
        protected override bool DoUpgrade(ref string databaseFilePath)
        {
            try
            {
                var connStr = string.Format(
                    "data source=\"{0}\";synchronous=Off;useutf16encoding=True",
                    databaseFilePath);
                
                using (var conn = new SQLiteConnection(connStr))
                {
                    conn.Open();
                    try
                    {
                        // Any SQL error is caught below and reported as false, so the base class
                        // never stamps version 722.
                        this.UpgradeCannotProcessReason(conn);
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
                Log.Helper.Database().Error(e, "Unable to upgrade database from version {0} to version {1}", this.FromVersion, this.ToVersion);
            }

            return false;
        }

        private string UpgradeFromCustomPath(ref string oldPath, long version)
        {
            // Example: "D:\Data\old.db" gives "D:\Data\OpticsProDB.opdb".
            string newPath = Path.Combine(Path.GetDirectoryName(oldPath), DBFile);

            string backupDatabaseFilePath;
            // Both paths share the same directory, so this resolves to oldPath itself; the helper
            // receives the version as a suffix for the copy's name.
            var backupPath = Path.Combine(Path.GetDirectoryName(newPath), Path.GetFileName(oldPath));

            // The rename runs only when the backup copy succeeded and the name actually changes; a
            // file already called OpticsProDB.opdb is only backed up.
            if (FileHelper.CopyFileWithSuffix(oldPath, backupPath, version.ToString(), out backupDatabaseFilePath) && newPath != oldPath)
            {
                if (File.Exists(newPath))
                {
                    string movedPath;
                    // An existing target is moved aside with a "bak_" plus local yyyyMMddHHmmss
                    // suffix, because File.Move fails when the destination exists.
                    FileHelper.MoveFileWithSuffix(newPath, newPath, string.Format("{0}_{1}", "bak", DateTime.Now.ToString("yyyyMMddHHmmss")), out movedPath);
                }

                File.Move(oldPath, newPath);
            }

            return newPath;
        }

        private string UpgradeFromDefaultPath(ref string oldPath, long version)
        {
            // For that case upgrade and copy all default storage files to new folder
            if (!Directory.Exists(this.DefaultDatabaseFolderPath))
            {
                Directory.CreateDirectory(databaseService.DefaultDatabaseFolderPath);
            }
            
            // Copies only the top-level files of the old folder, and the originals stay in place.
            foreach (var file in Directory.GetFiles(this.PreviousDefaultDatabaseFolderPath))
            {
                var destinationPath = Path.Combine(this.DefaultDatabaseFolderPath, Path.GetFileName(file));
                FileHelper.CopyFile(file, destinationPath, out var backupDatabaseFilePath);
            }

            var newPath = Path.Combine(databaseService.DefaultDatabaseFolderPath, DBFile);
            var backupPath = Path.Combine(Path.GetDirectoryName(newPath), Path.GetFileName(oldPath));

            // From here on the work is done on the copy in the new folder, so the old storage
            // folder stays as it was.
            oldPath = Path.Combine(this.DefaultDatabaseFolderPath, Path.GetFileName(oldPath));
            // As in the custom-folder case, backupPath equals the redirected oldPath, and the
            // rename needs both a successful backup and a differing name.
            if (FileHelper.CopyFileWithSuffix(oldPath, backupPath, version.ToString(), out var backpupDatabaseFilePath) && newPath != oldPath)
            {
                if (File.Exists(newPath))
                {
                    string movedPath;
                    FileHelper.MoveFileWithSuffix(newPath, newPath, string.Format("{0}_{1}", "bak", DateTime.Now.ToString("yyyyMMddHHmmss")), out movedPath);
                }

                File.Move(oldPath, newPath);
            }

            return newPath;
        }

        private void UpgradeCannotProcessReason(SQLiteConnection conn)
        {
            using (var cmd = new SQLiteCommand(conn))
            {
                // Rows whose reason is 2 and whose Height and Width are each at least 256 get
                // null; all other rows keep their value.
                cmd.CommandText = "update DOPMetadata SET StoreCannotProcessReason = null where StoreCannotProcessReason==2 and Height>=256 and Width>=256";
                int count = cmd.ExecuteNonQuery();
                Log.Helper.Database().Info("Upgraded {0} rows for cannot process reason", count);
            }
        }
    }
}
