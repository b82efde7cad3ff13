/*
 * Provides the shared steps of one version-to-version database upgrade. Upgrade first asks the
 * registered version readers whether the file reports exactly FromVersion. It then backs up the
 * file if asked, renames it to OpticsProDB.opdb, runs the subclass DoUpgrade, and writes ToVersion
 * into SQLite's user_version only when that step succeeds. Each phase opens and closes its own
 * connection. The path is passed by reference, so moves made during backup or renaming reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using System.IO;

using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;

using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Database
{
    using Services = PelveNex.Extensibility.Services;
    public abstract class DbUpgraderBase : IDbUpgrader
    {
        private const string DBFile = "OpticsProDB.opdb";

        /// <summary>
        /// Every registered reader module, resolved when the instance is built.
        /// </summary>
        private readonly IEnumerable<IDbVersionReader> versionReaders =
            ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModules<IDbVersionReader>();

        private readonly IDopDatabaseService databaseService =
            ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopDatabaseService>();

        protected DbUpgraderBase()
        {
            // Copied once at construction, so later changes in the service are not picked up.
            this.DefaultDatabaseFolderPath = databaseService.DefaultDatabaseFolderPath;
        }

        public abstract long FromVersion { get; }
        public abstract long ToVersion { get; }
        public string DefaultDatabaseFolderPath { get; internal set; }

        /// <summary>
        /// By default the previous folder is the current one; the setter throws, so only a subclass
        /// that overrides this property can store another value.
        /// </summary>
        public virtual string PreviousDefaultDatabaseFolderPath
        {
            get
            {
                return DefaultDatabaseFolderPath;
            }

            internal set
            {
                throw new NotSupportedException();
            }
        }

        public bool Upgrade(ref string path, bool needBackup)
        {
            // A version mismatch or an unreadable file returns false before any file is touched.
            if (!MatchVersion(path))
            {
                return false;
            }
            
            if (needBackup)
            {
                BackupExistingDatabase(ref path, FromVersion);
            }

            // Renaming happens whether or not a backup was made.
            path = UpgradeFileName(path);

            var ret = DoUpgrade(ref path);
            if (ret)
            {
                // A failure to write the version is only logged inside UpgradeVersion, so Upgrade
                // still returns true.
                UpgradeVersion(path);
            }

            return ret;
        }

        private string UpgradeFileName(string path)
        {
            var upgradedPath = path;
            // Example: "C:\x\old.db" is moved to "C:\x\OpticsProDB.opdb"; a file already there is
            // first moved aside with a "bak" suffix.
            if (Path.GetFileName(path) != DBFile)
            {
                upgradedPath = Path.Combine(Path.GetDirectoryName(path), DBFile);
                if (File.Exists(upgradedPath))
                {
                    string movedPath;
                    FileHelper.MoveFileWithSuffix(upgradedPath, upgradedPath, "bak", out movedPath);
                }

                File.Move(path, upgradedPath);
            }

            return upgradedPath;
        }

        public virtual void BackupExistingDatabase(ref string databaseFilePath, long version)
        {
            string backupPath;
            // Source and target are the same path, and the helper is given the version number as a
            // suffix to name the copy.
            FileHelper.CopyFileWithSuffix(databaseFilePath, databaseFilePath, version.ToString(), out backupPath);
        }
        
        protected virtual bool MatchVersion(string path)
        {
            try
            {
                string connStr = string.Format(
                    "data source=\"{0}\";synchronous=Off;useutf16encoding=True",
                    path);
                long id;
                using (var conn = new SQLiteConnection(connStr))
                {
                    conn.Open();
                    try
                    {
                        // The first reader that reads FromVersion ends the check; a reader that
                        // reads another version does not, so later readers still get a try.
                        foreach (IDbVersionReader versionReader in this.versionReaders)
                        {
                            if (versionReader.TryReadVersion(conn, out id))
                            {
                                if (id == FromVersion)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Open or read failures are logged and treated as a version mismatch.
                Log.Helper.Database().Error("Unable to get database version", e);
            }

            return false;
        }

        /// <summary>
        /// Change the user version in upgraded database
        /// </summary>
        private void UpgradeVersion(string path)
        {
            string connStr = string.Format(
                "data source=\"{0}\";synchronous=Off;useutf16encoding=True",
                path);
            try
            {
                using (var conn = new SQLiteConnection(connStr))
                {
                    conn.Open();
                    try
                    {
                        using (var cmd = new SQLiteCommand(conn))
                        {
                            // ToVersion is written straight into the statement text, and the new
                            // number is what the version readers see on the next upgrade step.
                            cmd.CommandText = string.Format("pragma main.user_version = {0};", ToVersion);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Helper.Database().Error("Unable to get database version", e);
            }
        }

        /// <summary>
        /// The shown implementations catch their own errors and return false; the path is passed by
        /// reference so an implementation can change it.
        /// </summary>
        protected abstract bool DoUpgrade(ref string path);
    }
}
