/*
 * Manages the application's SQLite database file: it works out the path from settings, creates the
 * file from an embedded resource, checks integrity and version, upgrades, and opens and closes the
 * file through the shared dopdb object. It also backs up, moves, restores or imports into that
 * file. InitService sets the startup order: create the file if it is missing, check integrity,
 * build the auto-save timer, upgrade older versions, validate the version, then open. The path
 * lives in DatabaseFolderPath and DatabaseFileName and is saved through SaveSettings when a step
 * needs it kept. Several recovery paths replace the file with the factory database and ask the
 * application to restart. Auto-save uses a one-shot timer that is re-armed after each save and
 * starts when the database opens outside an import.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Data.SQLite;
using System.Data;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.UI.DialogBox;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Model;
using System.Timers;

namespace LandeZa.OpticsPro.Services
{
    /// <summary>
    /// Service allowing access to main database
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceInitOrder(30)]
    [Log(AttributeExclude = true)]
    internal class DatabaseService : IDopDatabaseService
    {

        #region constants

        /// <summary>
        /// Version that TryGetDatabaseVersion must report for a file to open without an upgrade or
        /// a reset. CurrentDbVersion exposes it.
        /// </summary>
        internal const long CurrentVersion = 1100;

        /// <summary>
        /// Auto-save delay in milliseconds, as System.Timers.Timer expects. The timer fires once
        /// and is re-armed after each save, so this is the gap between saves, not a fixed rate.
        /// </summary>
        private const double AutoSaveInterval = 60000; //1 min
        /// <summary>
        /// Version assumed before any reader has run. With no readers registered,
        /// TryGetDatabaseVersion reports this value and returns false, and InitService treats it as
        /// older than CurrentVersion, so an upgrade is attempted.
        /// </summary>
        private const long DefaultVersion = 722;

        #endregion

        #region fields

        private readonly IApplicationPaths applicationPaths;
        /// <summary>
        /// Tried in enumeration order. The first reader that reads a version decides the result.
        /// </summary>
        private readonly IEnumerable<IDbVersionReader> dbVersionReaders;
        /// <summary>
        /// Shared database object that opens, saves, terminates and runs SQL. This class drives it
        /// and keeps track of the path.
        /// </summary>
        private readonly IDopDb dopdb;
        private readonly Properties.Settings settings;
        private readonly double autoSaveInterval;
        /// <summary>
        /// Created by InitAutoSave and null before that, in which case StartAutoSave and
        /// StopAutoSave do nothing.
        /// </summary>
        private Timer autoSaveTimer;
        private bool isDatabaseOpened;
        /// <summary>
        /// True for the length of ImportDatabase, so opening the temporary copy does not start
        /// auto-save through the IsDatabaseOpened setter.
        /// </summary>
        private bool isImporting;
        /// <summary>
        /// Write lock taken by CloseService and held until ReleaseCloseServiceLock disposes it. It
        /// keeps other users of DOPDB.Instance out after the service has closed.
        /// </summary>
        private IDisposable closeServiceLock;

        #endregion

        #region constructors

        /// <summary>
        /// Composition entry point. It passes the default settings, the DOPDB.Instance object and
        /// the one-minute interval to the second constructor, which lets these be supplied
        /// directly.
        /// </summary>
        [ImportingConstructor]
        public DatabaseService(IApplicationPaths applicationPaths, [ImportMany] IEnumerable<IDbVersionReader> dbVersionReaders)
            : this(Settings.Default, applicationPaths, dbVersionReaders, DOPDB.Instance, AutoSaveInterval)
        {

        }

        /// <summary>
        /// Rejects null dependencies, then loads the path from settings. The interval is in
        /// milliseconds and is not checked.
        /// </summary>
        public DatabaseService(
            Properties.Settings settings,
            IApplicationPaths applicationPaths,
            IEnumerable<IDbVersionReader> dbVersionReaders,
            IDopDb dopdb,
            double autoSaveInterval)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (applicationPaths == null)
            {
                throw new ArgumentNullException("applicationPaths");
            }

            if (dbVersionReaders == null)
            {
                throw new ArgumentNullException("dbVersionReaders");
            }

            if (dopdb == null)
            {
                throw new ArgumentNullException("dopdb");
            }

            this.settings = settings;
            this.applicationPaths = applicationPaths;
            this.dbVersionReaders = dbVersionReaders;
            this.dopdb = dopdb;
            this.autoSaveInterval = autoSaveInterval;

            DatabaseFileName = Settings.DatabaseFile;
            DatabaseFolderPath = Settings.DatabaseFolder;
            // If either stored value is empty, both are replaced, so a stored file name is never
            // joined to a default folder or the other way round. The defaults are written back
            // only when SaveSettings runs later.
            if (string.IsNullOrEmpty(DatabaseFileName) || string.IsNullOrEmpty(DatabaseFolderPath))
            {
                DatabaseFileName = "OpticsProDB.opdb";
                DatabaseFolderPath = DefaultDatabaseFolderPath;
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Folder named Database under the roaming application data path. Fresh installs use it,
        /// and recovery falls back to it when the configured folder is unusable.
        /// </summary>
        public string DefaultDatabaseFolderPath
        {
            get
            {
                return Path.Combine(applicationPaths.RoamingApplicationDataPathDop, "Database");
            }
        }

        /// <summary>
        /// Same name that the recovery and upgrade paths use as a literal when they recreate the
        /// factory database.
        /// </summary>
        public string DefaultDatabaseFileName
        {
            get
            {
                return "OpticsProDB.opdb";
            }
        }

        public string DatabaseFolderPath
        {
            get;
            set;
        }

        public string DatabaseFileName
        {
            get;
            set;
        }

        /// <summary>
        /// A rooted DatabaseFileName wins over the folder. With file name a.opdb and folder D:\db
        /// the result is D:\db\a.opdb, while a file name of C:\x\a.opdb is returned unchanged. If
        /// the Path calls throw, for example on a null folder, the property returns null instead.
        /// </summary>
        public string DatabaseFullPath
        {
            get
            {
                try
                {
                    if (Path.IsPathRooted(DatabaseFileName))
                    {
                        return DatabaseFileName;
                    }
                    else
                    {
                        return Path.Combine(DatabaseFolderPath, DatabaseFileName);
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The setter acts only on a real change. Becoming open starts the auto-save timer unless
        /// an import is running, and becoming closed stops it. Only this class can set it.
        /// </summary>
        public bool IsDatabaseOpened
        {
            get
            {
                return isDatabaseOpened;
            }

            private set
            {
                if (isDatabaseOpened != value)
                {
                    isDatabaseOpened = value;
                    if (isDatabaseOpened)
                    {
                        if (!isImporting)
                        {
                            StartAutoSave();
                        }
                    }
                    else
                    {
                        StopAutoSave();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the injected settings instance. The constructor reads from it and SaveSettings
        /// writes back to it.
        /// </summary>
        private Properties.Settings Settings
        {
            get
            {
                return settings;
            }
        }

        #endregion


        #region events

        /// <summary>
        /// Called when <see cref="CloseDatabase"/> has been called.
        /// </summary>
        public event Action DatabaseClosed;
        /// <summary>
        /// ImportDatabase raises both with the same progression object, so subscribers see the
        /// errors gathered on it. Started fires once the importer is found; Finished fires on the
        /// missing-file path and in the finally block around the import.
        /// </summary>
        public event Action<IDbImporterProgression> ImportDatabaseStarted;
        public event Action<IDbImporterProgression> ImportDatabaseFinished;

        #endregion

        #region IDatabaseService

        /// <summary>
        /// Queried from the service locator on each enumeration, so nothing is cached.
        /// </summary>
        public IEnumerable<IDbImporterDescriptor> ImportersDescriptors
        {
            get
            {
                return PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<IDbImporter>().Select(d => d.Descriptor);
            }
        }

        public long CurrentDbVersion
        {
            get
            {
                return CurrentVersion;
            }
        }

        /// <summary>
        /// Does nothing while the database is closed. Save failures are logged and swallowed, so
        /// callers such as the auto-save timer and BackupDatabase carry on.
        /// </summary>
        public void SaveDatabase()
        {
            if (IsDatabaseOpened)
            {
                try
                {
                    dopdb.SaveChanges();
                }
                catch (Exception ex)
                {
                    Log.Helper.Database().Error(ex, "Error saving database");
                }
            }
        }

        /// <summary>
        /// Saves, copies the current file into the destination folder through dopdb, then switches
        /// DatabaseFolderPath and saves the settings. Only the folder changes, so with a rooted
        /// DatabaseFileName, DatabaseFullPath still points at the old file.
        /// </summary>
        public void MoveDatabase(string destinationFolderPath)
        {
            if (string.IsNullOrEmpty(destinationFolderPath))
            {
                throw new ArgumentNullException("destinationFolderPath");
            }

            SaveDatabase();

            dopdb.CopyDatabase(DatabaseFullPath, destinationFolderPath);

            SetDatabaseFolder(destinationFolderPath);

        }

        /// <summary>
        /// Checkpoints the write-ahead log and saves first, so the main file holds all committed
        /// data before it is copied. With addCurrentTimeSuffix, the local time from year down to
        /// second is passed as a 14-digit suffix. The name actually written comes back in
        /// actualBackupFileName, and any exception gives false with a null name.
        /// </summary>
        public bool BackupDatabase(string backupFileName, out string actualBackupFileName, bool addCurrentTimeSuffix = false, bool overwrite = false)
        {
            try
            {
                // Commit all the transactions in wal --> database
                CommitWAL();
                // Save the database on disk
                SaveDatabase();
                if (!addCurrentTimeSuffix)
                    return FileHelper.Instance.CopyFile(DatabaseFullPath, backupFileName, out actualBackupFileName, overwrite);
                return FileHelper.Instance.CopyFileWithSuffix(DatabaseFullPath, backupFileName, DateTime.Now.ToString("yyyyMMddHHmmss"), out actualBackupFileName, overwrite);
            }
            catch (Exception ex)
            {
                Log.Helper.Database().Error(ex, "Unable to backup database '{0}", backupFileName);
                actualBackupFileName = null;
                return false;
            }
        }

        /// <summary>
        /// Opens its own connection on the given file, not the shared dopdb, and asks each reader
        /// in turn. On success, isCurrentVersion is true only if the version equals
        /// CurrentDbVersion. Each reader writes the out parameter, so when all fail, version holds
        /// the last reader's value, or 722 if there are no readers. A value above CurrentDbVersion
        /// still returns true so callers can reject a newer file. Open and read errors are logged
        /// and give false.
        /// </summary>
        public bool TryGetDatabaseVersion(string databaseFilename, out long version, out bool isCurrentVersion)
        {
            version = DefaultVersion;
            isCurrentVersion = false;

            // . this is a read only command, no need to have cache size of 100Mo and synchronous
            string connectionString = string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True", databaseFilename);
            try
            {
                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    // . starting V7 version number is stored in 'pragma user_version'
                    try
                    {
                        foreach (var dbVersionReader in dbVersionReaders)
                        {
                            if (dbVersionReader.TryReadVersion(connection, out version))
                            {
                                isCurrentVersion = version == CurrentDbVersion;

                                return true;
                            }
                        }

                        if (version > CurrentDbVersion)
                        {
                            return true;
                        }
                    }

                    finally
                    {
                        // Closing inside the using releases the file even when a reader throws;
                        // the outer catch then logs the error.
                        connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Database().Error(ex, "Unable to get database version");
            }
            return false;
        }

        /// <summary>
        /// Writes the number into the user_version header field of the main schema, through the
        /// shared dopdb connection.
        /// </summary>
        private void SetDatabaseVersion(long version)
        {
            dopdb.ExecuteSQLCommand(string.Format("pragma main.user_version = {0};", version));
        }

        /// <summary>
        /// Refuses files whose version cannot be read, and files newer than CurrentDbVersion, the
        /// latter with a message box. Otherwise it closes the database, deletes the current file
        /// and copies the source over the configured path, then saves the path settings. It returns
        /// whether the file exists afterwards; the database stays closed.
        /// </summary>
        public bool RestoreDatabase(string path)
        {
            long version;
            bool isCurrentVersion;
            if (!TryGetDatabaseVersion(path, out version, out isCurrentVersion))
            {
                return false;
            }

            if (version > CurrentDbVersion)
            {
                // . cannot restore database with greater version
                LandeZaMessageBox.Show(Properties.Resources.DatabaseRestoreGreaterVersionError, PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IDopProductDescription>().ProductNameAndDisplayVersion,
    LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error, LandeZaMessageBoxResult.None, LandeZaMessageBoxResult.Cancel, true);

                return false;
            }

            CloseDatabase();

            try
            {
                string dbFullPath = DatabaseFullPath;
                File.Delete(dbFullPath);

                File.Copy(path, dbFullPath, true);

                SaveSettings();

                return File.Exists(dbFullPath);
            }
            catch (Exception ex)
            {
                Log.Helper.Database().Error(ex, "Unable to restore database '{0}", path);
                return false;
            }
        }

        /// <summary>
        /// Imports into a copy, never into the live file. The open database is closed and backed up
        /// next to itself, copied to a temporary file, and that copy is opened and handed to the
        /// importer. Only an import with no errors is copied back over the original path. The outer
        /// finally clears isImporting on every exit.
        /// </summary>
        public void ImportDatabase(string filePath, IDbImporterDescriptor importerDescriptor)
        {
            isImporting = true;

            try
            {
                // Stopped before the argument checks, so no timer save runs while the files are
                // being swapped.
                StopAutoSave();

                if (importerDescriptor == null)
                {
                    throw new ArgumentNullException("importerDescriptor");
                }

                // First throws InvalidOperationException when no registered importer matches the
                // descriptor. Started is then never raised.
                var dbImporter = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<IDbImporter>().First(d => d.Descriptor == importerDescriptor);
                var importerProgression = new DbImporterProgression(dbImporter.Descriptor);
                OnImportDatabaseChanged(ImportDatabaseStarted, importerProgression);

                // A missing source file is reported through the progression instead of an
                // exception, and Finished is raised before returning.
                if (!File.Exists(filePath))
                {
                    importerProgression.AppendError(new FileNotFoundException(Properties.Resources.ImportDatabaseNotFound, filePath));
                    // The catalogue stays open, so its auto-save runs again.
                    StartAutoSave();
                    OnImportDatabaseChanged(ImportDatabaseFinished, importerProgression);
                    return;
                }

                // Kept so that the finally block resets the path properties, and their saved
                // settings, to the live file whatever the import changed.
                var oldPath = DatabaseFullPath;

                // The write lock on the shared instance is held across the whole close, copy,
                // import and replace sequence.
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    try
                    {
                        // Closes the live database before any copy is made. CloseDatabase
                        // checkpoints the log first if the database was open.
                        CloseDatabase();

                        //Create a backup of the current opened database
                        string actualDbBackupFileName;
                        // The backup goes to a fixed file name in the database folder; see
                        // GenerateImportDbBackupFilePath.
                        var dbBackupPath = GenerateImportDbBackupFilePath();
                        if (!BackupDatabase(dbBackupPath, out actualDbBackupFileName))
                        {
                            // Error during backup
                            importerProgression.AppendError(new IOException(Properties.Resources.ImportBackupFailed));
                            return;
                        }

                        //Get a copy to import in
                        string actualTempDbFileName;
                        // GetTempFileName creates an empty file. Deleting it leaves a unique
                        // unused name, so the copy below, which does not ask to overwrite, writes
                        // to a fresh path.
                        string tempFile = Path.GetTempFileName();
                        File.Delete(tempFile);

                        if (!BackupDatabase(tempFile, out actualTempDbFileName))
                        {
                            // Error during copy
                            importerProgression.AppendError(new IOException(Properties.Resources.ImportCannotCreateTemporaryDatabase));
                            return;
                        }

                        //Open this copy
                        if (!this.OpenDatabase(actualTempDbFileName))
                        {
                            // Error during open
                            importerProgression.AppendError(new IOException(Properties.Resources.ImportCannotOpenTemporaryDatabase));
                            return;
                        }

                        // Real import
                        try
                        {
                            // Runs while the temporary copy is the open database. An exception is
                            // logged and recorded as an unknown-import error that wraps the
                            // original, and the live file stays untouched.
                            dbImporter.Import(filePath, importerProgression);
                        }
                        catch (Exception ex)
                        {
                            Log.Helper.Database().Error(ex, "Unable to import database");
                            importerProgression.AppendError(new Exception(Properties.Resources.ImportUnknownError, ex));
                            return;
                        }

                        // If the import succeeded, replace the database with the imported copy
                        if (!importerProgression.Errors.Any())
                        {
                            //Close import database
                            CloseDatabase();

                            //Set the database to have the values of the old one
                            this.SetDatabaseFullPath(oldPath);
                            // The path points at the live file again, so RestoreDatabase copies
                            // the imported temporary file over it. RestoreDatabase also rechecks
                            // the copy's version and refuses a newer one.
                            if (!RestoreDatabase(actualTempDbFileName))
                            {
                                importerProgression.AppendError(new IOException(Properties.Resources.ImportCannotReplaceDatabase));
                            }
                        }
                        // Returning runs the finally below, which resets the path and raises
                        // Finished on success and after each early return above.
                        return;
                    }
                    finally
                    {
                        // Set again the database to have the values before import
                        SetDatabaseFullPath(oldPath);
                        OnImportDatabaseChanged(ImportDatabaseFinished, importerProgression);
                    }
                }
            }
            finally
            {
                isImporting = false;
            }
        }

        /// <summary>
        /// Changes only the folder, then saves both path settings.
        /// </summary>
        public void SetDatabaseFolder(string dbFolder)
        {
            DatabaseFolderPath = dbFolder;
            SaveSettings();
        }

        /// <summary>
        /// Splits a full path into folder and file name and saves both. ImportDatabase uses it to
        /// point back at the live file.
        /// </summary>
        public void SetDatabaseFullPath(string tempDb)
        {
            DatabaseFolderPath = Path.GetDirectoryName(tempDb);
            DatabaseFileName = Path.GetFileName(tempDb);
            SaveSettings();
        }

        /// <summary>
        /// Built from the factory file name, not DatabaseFileName. With folder D:\db the result is
        /// D:\db\OpticsProDB_importBackup.opdb.
        /// </summary>
        private string GenerateImportDbBackupFilePath()
        {
            var databaseWithoutExtension = Path.Combine(DatabaseFolderPath, Path.GetFileNameWithoutExtension("OpticsProDB.opdb") + "_importBackup");
            return databaseWithoutExtension + ".opdb";
        }

        /// <summary>
        /// Copies the handler before the null check, the usual pattern for raising a delegate that
        /// may be emptied in between.
        /// </summary>
        private void OnImportDatabaseChanged(Action<IDbImporterProgression> handler, IDbImporterProgression progression)
        {
            var eventHandler = handler;
            if (eventHandler != null)
            {
                eventHandler(progression);
            }
        }
        #endregion

        #region IService

        /// <summary>
        /// Never blocks shutdown.
        /// </summary>
        public bool CanCloseService()
        {
            return true;
        }

        /// <summary>
        /// Takes the write lock first and keeps it in closeServiceLock, then closes the database
        /// and saves the path. Call ReleaseCloseServiceLock only after this, since closeServiceLock
        /// is null until then.
        /// </summary>
        public void CloseService()
        {
            closeServiceLock = DOPDB.Instance.Lock(DbLockMode.Write);
            CloseDatabase();
            SaveSettings();
        }

        internal void ReleaseCloseServiceLock()
        {
            closeServiceLock.Dispose();
        }

        /// <summary>
        /// Copies both path properties into the settings object and saves it. A path change
        /// survives a restart only after this runs.
        /// </summary>
        private void SaveSettings()
        {
            Settings.DatabaseFile = DatabaseFileName;
            Settings.DatabaseFolder = DatabaseFolderPath;
            Settings.Save();
        }

        /// <summary>
        /// Reopens the file that dopdb reports as open, not DatabaseFullPath, so a database opened
        /// from a custom path is the one reloaded.
        /// </summary>
        public void ReloadDatabase()
        {
            string databaseFilePath = dopdb.DatabaseFilePath;
            CloseDatabase();
            OpenDatabase(databaseFilePath);
        }

        /// <summary>
        /// A file that fails the integrity check is moved aside with the suffix corrupted and
        /// replaced by the factory database before its version is read.
        /// </summary>
        public void InitService()
        {
            CreateDatabaseIfNeeded(DatabaseFullPath);
            CheckDatabaseIntegrityAndResetDatabaseIfNeeded();
            // The timer exists from here on, but starts only when OpenDatabase marks the database
            // open.
            InitAutoSave();

            // upgrade if needed before every database function
            long version;
            bool isCurrentVersion;
            // When reading fails, version still holds 722 or a reader's value. For example 722 is
            // below 1100, so the file goes through the upgraders. A newer file is left alone here
            // and handled by ValidateDatabase.
            bool readDatabaseVersionSucceeded = TryGetDatabaseVersion(DatabaseFullPath, out version, out isCurrentVersion);
            if (!readDatabaseVersionSucceeded || !isCurrentVersion)
            {
                if (version < CurrentDbVersion)
                {
                    UpgradeDatabase(DatabaseFullPath, version);
                }
            }

            // ValidateDatabase returns false only when replacing a mismatched file fails, so in
            // every other case the database is opened here.
            if (ValidateDatabase())
            {
                OpenDatabase();
            }
        }

        /// <summary>
        /// On failure the user is told, the file is moved aside and the factory database takes its
        /// place, followed by a restart request. The result of that chain is ignored here.
        /// </summary>
        private void CheckDatabaseIntegrityAndResetDatabaseIfNeeded()
        {
            if (!CheckDatabaseIntegrity(DatabaseFullPath))
            {
                string errorMessage = Properties.Resources.DatabaseLoadingError;
                ShowDatabaseErrorMessageAndRestartFromDefault(errorMessage, "corrupted");
            }
        }

        /// <summary>
        /// Runs SQLite's integrity_check on its own connection, and only the single result ok
        /// counts as healthy. Every exception is caught, so a failed open, a failing command or a
        /// null result all give false.
        /// </summary>
        private bool CheckDatabaseIntegrity(string databaseFullPath)
        {
            string connectionString = string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True", databaseFullPath);
            try
            {
                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    try
                    {
                        using (var cmd = new SQLiteCommand(connection))
                        {
                            cmd.CommandText = "pragma integrity_check";
                            var result = cmd.ExecuteScalar();
                            Log.Helper.Database().Info("integrity_check returned {0}", result);
                            return result.ToString() == "ok";
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// First copies the file to a .tmp sibling as a safety copy. It then runs each registered
        /// upgrader whose ToVersion is above fromVersion, in FromVersion order. For fromVersion 900
        /// and upgraders 722→900, 900→1000 and 1000→1100, the first is skipped and the other two
        /// run. A missing file or a newer version returns at once; exceptions are logged, not
        /// thrown.
        /// </summary>
        internal void UpgradeDatabase(string filePath, long fromVersion)
        {
            Log.Helper.Database().Info("Upgrading database:");
            Log.Helper.Database().Info("Source version: {0}", fromVersion);
            Log.Helper.Database().Info("Target version: {0}", CurrentDbVersion);

            if (!File.Exists(filePath) || fromVersion > CurrentDbVersion)
            {
                // . the database is now using the default one or a greater version
                Log.Helper.Database().Info("Found a newer database than the current software database");
                return;
            }

            try
            {
                // Requested path for the safety copy. The name CopyFile actually used comes back
                // in actualBackupFileName.
                var originalBackup = Path.ChangeExtension(filePath, "tmp");
                string actualBackupFileName;
                FileHelper.Instance.CopyFile(filePath, originalBackup, out actualBackupFileName);

                // Keeps the starting path, because upgraders receive filePath by ref and may swap
                // it for a new file.
                var currentFilePath = filePath;
                var upgraders = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<IDbUpgrader>();
                var applicableUpgraders = upgraders.Where(
                    u => fromVersion < u.ToVersion).OrderBy(u => u.FromVersion);

                // No applicable upgrader means the file is replaced by the factory database. This
                // branch updates the path properties without saving the settings.
                if (!applicableUpgraders.Any())
                {
                    UpgradeDatabaseFromV6(filePath);
                }
                else
                {
                    bool isFirst = true;

                    foreach (IDbUpgrader upgrader in applicableUpgraders)
                    {
                        // isFirst is true only for the first upgrader in the chain.
                        if (!upgrader.Upgrade(ref filePath, isFirst))
                        {
                            Log.Helper.Database().Error("Upgrader {0}->{1} could not upgrade database at {2}, restoring previous one",
                                                        upgrader.FromVersion, upgrader.ToVersion, filePath);

                            // If the safety copy is gone, the .tmp sibling of the possibly changed
                            // path is tried instead.
                            if (!File.Exists(actualBackupFileName))
                            {
                                // If database do not exist, we can recover by another mean
                                actualBackupFileName = Path.ChangeExtension(filePath, "tmp");
                            }

                            // Restoring deletes the partly upgraded file and puts the safety copy
                            // back at the starting path. The break then stops the chain, so later
                            // upgraders do not run.
                            if (File.Exists(actualBackupFileName))
                            {
                                File.Delete(filePath);

                                filePath = currentFilePath;
                                File.Move(actualBackupFileName, filePath);
                            }

                            break;
                        }

                        isFirst = false;
                    }

                    // Cleaning of the copy
                    File.Delete(actualBackupFileName);
                    // Removes both the safety copy and the .tmp sibling of the final path, whether
                    // the chain finished or was rolled back.
                    File.Delete(Path.ChangeExtension(filePath, "tmp"));

                    // Saves the path of whichever file the chain ended with, which may differ from
                    // the starting one.
                    DatabaseFileName = Path.GetFileName(filePath);
                    DatabaseFolderPath = Path.GetDirectoryName(filePath);

                    SaveSettings();
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Database().Error(ex, "Error in DatabaseService.UpgradeDatabase");
            }
        }



        /// <summary>
        /// Returns true at once when the version is current. Otherwise it tells the user and moves
        /// the file aside with the read version as suffix. It then resets the path to the factory
        /// name in the existing or default folder, writes the factory database, closes the service
        /// and asks for a restart. It returns false if the new file is missing or a step throws,
        /// and true after the restart request.
        /// </summary>
        internal bool ValidateDatabase()
        {
            long version;
            bool isCurrentVersion;
            if (!TryGetDatabaseVersion(DatabaseFullPath, out version, out isCurrentVersion) ||
                !isCurrentVersion)
            {
                // error, version is less than current

                string errorMessage;
                if (version > CurrentDbVersion)
                {
                    // . this is not normal, but it can happen is the user switch between different software version
                    Log.Helper.Database().Warn("Existing DB has a greater version number, back it up and create a new one");
                    errorMessage = LandeZa.OpticsPro.Properties.Resources.DatabaseGreaterVersionError;
                }
                else
                {
                    errorMessage = Properties.Resources.DatabaseVersionError;
                }

                LandeZaMessageBox.Show(errorMessage, PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IDopProductDescription>().ProductNameAndDisplayVersion,
                LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error, LandeZaMessageBoxResult.None, LandeZaMessageBoxResult.Cancel, true);

                try
                {
                    // The file stays in its folder if that folder exists; otherwise it moves into
                    // the default folder under the same name. MoveFileWithSuffix receives the
                    // version as suffix.
                    string newPath = Directory.Exists(DatabaseFolderPath) ? DatabaseFullPath : Path.Combine(DefaultDatabaseFolderPath, Path.GetFileName(DatabaseFullPath));
                    // . last resort, old database is not accessible
                    // . old database is backuped adding version+time+date to its name
                    string backupFileName;
                    if (!FileHelper.Instance.MoveFileWithSuffix(DatabaseFullPath, newPath, version.ToString(), out backupFileName))
                    {
                        Log.Helper.Database().Warn("Failed to move existing DB from {0}] to {1}", DatabaseFullPath, newPath);
                    }
                    else
                    {
                        Log.Helper.Database().Info("Succeeded in moving existing DB from {0}] to {1}", DatabaseFullPath, newPath);
                    }

                    //Restore path from settings at their default value
                    DatabaseFolderPath = Directory.Exists(DatabaseFolderPath) ? DatabaseFolderPath : DefaultDatabaseFolderPath;
                    DatabaseFileName = "OpticsProDB.opdb";
                    SaveSettings();

                    // . create new database
                    Log.Helper.Database().Info("Creating new database from resource at {0}", DatabaseFullPath);
                    CreateDatabaseFromResource(DatabaseFullPath);
                    if (!File.Exists(DatabaseFullPath))
                    {
                        Log.Helper.Database().Error("Could not create database from resource at {0}", DatabaseFullPath);
                        return false;
                    }

                    // . restart the application
                    CloseService();
                    (Application.Current as App).SaveSettingsAndRestart(true);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the error, then runs RestartFromDefaultDatabase, turning any exception there into
        /// false.
        /// </summary>
        private bool ShowDatabaseErrorMessageAndRestartFromDefault(string errorMessage, string backupSuffix)
        {
            LandeZaMessageBox.Show(errorMessage, PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IDopProductDescription>().ProductNameAndDisplayVersion,
            LandeZaMessageBoxButton.Ok,
            LandeZaMessageBoxImage.Error,
            LandeZaMessageBoxResult.None,
            LandeZaMessageBoxResult.Cancel,
            true);


            try
            {
                return RestartFromDefaultDatabase(backupSuffix);

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the current file aside, resets the path to the factory name, writes the factory
        /// database, closes the service and asks for a restart. A failed move is only logged; only
        /// a missing new file gives false.
        /// </summary>
        private bool RestartFromDefaultDatabase(string moveSuffix)
        {
            // Same move as in ValidateDatabase, but with the caller's suffix, such as corrupted,
            // instead of the version.
            string newPath = Directory.Exists(DatabaseFolderPath) ? DatabaseFullPath : Path.Combine(DefaultDatabaseFolderPath, Path.GetFileName(DatabaseFullPath));
            // . last resort, old database is not accessible
            // . old database is backuped adding version+time+date to its name
            // . restore path from settings at their default value
            string backupFileName;
            if (!FileHelper.Instance.MoveFileWithSuffix(DatabaseFullPath, newPath, moveSuffix, out backupFileName))
            {
                Log.Helper.Database().Warn("Failed to move existing DB from {0} to {1}", DatabaseFullPath, newPath);
            }
            else
            {
                Log.Helper.Database().Info("Succeeded in moving existing DB from {0} to {1}", DatabaseFullPath, backupFileName);
            }

            //Restore path from settings at their default value
            DatabaseFolderPath = Directory.Exists(DatabaseFolderPath) ? DatabaseFolderPath : DefaultDatabaseFolderPath;
            DatabaseFileName = "OpticsProDB.opdb";
            SaveSettings();

            // . create new database
            Log.Helper.Database().Info("Creating new database from resource at {0}", DatabaseFullPath);
            CreateDatabaseFromResource(DatabaseFullPath);
            if (!File.Exists(DatabaseFullPath))
            {
                Log.Helper.Database().Error("Could not create database from resource at {0}", DatabaseFullPath);
                return false;
            }

            // . restart the application
            CloseService();
            (Application.Current as App).SaveSettingsAndRestart(true);
            return true;
        }

        /// <summary>
        /// Closes the database technically by calling associated terminate procedures.
        /// </summary>
        public void CloseDatabase()
        {
            // Only an open database is checkpointed. Clearing the flag, Terminate and the event
            // run on every call, even when the database is already closed.
            if (IsDatabaseOpened)
                CommitWAL();

            // Clearing the flag stops the auto-save timer through the setter before dopdb is
            // terminated.
            IsDatabaseOpened = false;
            dopdb.Terminate(true);

            OnDatabaseClosed();
        }

        /// <summary>
        /// wal_checkpoint copies committed pages from the write-ahead log into the main file, so a
        /// plain file copy afterwards holds all committed data.
        /// </summary>
        public void CommitWAL()
        {
            //global lock to prevent termination when database shared resource are still locked.
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                dopdb.ExecuteSQLCommand("pragma wal_checkpoint;");
            }
        }

        /// <summary>
        /// Any file already at dbPath is moved to newPath before the factory database is written
        /// there. Every exception is swallowed and turns into false.
        /// </summary>
        private bool BackupAndCreateDatabaseFromResource(string dbPath, string newPath)
        {
            try
            {
                if (File.Exists(dbPath))
                {
                    // . if database already exists, backup it
                    string destinationFileName;
                    FileHelper.Instance.MoveFile(dbPath, newPath, out destinationFileName);
                }

                // . use embedded/factory database to create or re-create it
                CreateDatabaseFromResource(dbPath);
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Creates the folder if needed, then writes the embedded database bytes. FileMode.Create
        /// truncates an existing file, so whatever was at dbPath is replaced.
        /// </summary>
        public void CreateDatabaseFromResource(string dbPath)
        {
            DirectoryHelper.Instance.TryCreateDirectory(Path.GetDirectoryName(dbPath));

            // . note that SQLiteConnection WILL NOT allow to override an existing (locked) file !
            using (Stream destination = new FileStream(dbPath, FileMode.Create))
            {
                destination.Write(Properties.Resources.OpticsProDBv7, 0, Properties.Resources.OpticsProDBv7.Length);
            }
        }

        /// <summary>
        /// Acts only when the file is missing, so on this path the move to .bak inside
        /// BackupAndCreateDatabaseFromResource has nothing to move.
        /// </summary>
        private bool CreateDatabaseIfNeeded(string dbPath)
        {
            // . check if database already exists
            if (!File.Exists(dbPath))
            {
                try
                {
                    BackupAndCreateDatabaseFromResource(dbPath, Path.ChangeExtension(dbPath, ".bak"));
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens DatabaseFullPath unless a non-empty path is given, so ImportDatabase can open its
        /// temporary copy without changing the path properties. If dopdb cannot open the file, the
        /// user is warned, the factory database is written to the default folder, the path switches
        /// to it and a restart is requested.
        /// </summary>
        public bool OpenDatabase(string customDatabaseFullPath = null)
        {
            string dbPath = string.IsNullOrEmpty(customDatabaseFullPath) ? DatabaseFullPath : customDatabaseFullPath;
            var result = dopdb.OpenDatabase(dbPath);

            if (!result)
            {
                // . the database is still NOT accessible, trigger recovering procedure
                string errorMessage = Properties.Resources.DatabaseLoadingError;
                LandeZaMessageBox.Show(errorMessage, LandeZa.OpticsPro.Interfaces.MainWindow.MainWindowServiceExtension.MainWindow(PelveNex.Extensibility.Services.Helper).Title,
                LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.Ok, LandeZaMessageBoxResult.Cancel, true);

                try
                {
                    // Recovery always targets the default folder with the factory name, whatever
                    // was configured. An existing file there is first moved to .bak.
                    string defaultDbFilePath = Path.Combine(DefaultDatabaseFolderPath, "OpticsProDB.opdb");
                    if (BackupAndCreateDatabaseFromResource(defaultDbFilePath, Path.ChangeExtension(defaultDbFilePath, ".bak")))
                    {
                        //Factory database is created so we are usng it in place of user database
                        DatabaseFolderPath = DefaultDatabaseFolderPath;
                        DatabaseFileName = "OpticsProDB.opdb";
                    }
                    (Application.Current as App).SaveSettingsAndRestart(true);
                }
                catch
                {
                    // Only an exception during recovery gives false; otherwise execution continues
                    // and marks the database open.
                    IsDatabaseOpened = false;
                    return false;
                }
            }

            Log.Helper.Database().Info("Loaded database from file '{0}'", dbPath);
            IsDatabaseOpened = true;
            return true;
        }

        /// <summary>
        /// Recreates the factory database, named OpticsProDB.opdb, in the folder of the given file,
        /// falling back to the default folder. The first success sets the path properties. An
        /// existing file with that name is moved to .bak first; a file with another name is left
        /// untouched.
        /// </summary>
        private bool UpgradeDatabaseFromV6(string dbFilePath)
        {
            try
            {
                string folder = Path.GetDirectoryName(dbFilePath);
                var dbPath = Path.Combine(folder, "OpticsProDB.opdb");

                if (BackupAndCreateDatabaseFromResource(dbPath, Path.ChangeExtension(dbPath, ".bak")))
                {
                    DatabaseFolderPath = folder;
                    DatabaseFileName = "OpticsProDB.opdb";
                    return true;
                }

                // . database is still NOT accessible, use default path
                dbPath = Path.Combine(DefaultDatabaseFolderPath, "OpticsProDB.opdb");

                if (BackupAndCreateDatabaseFromResource(dbPath, Path.ChangeExtension(dbPath, ".bak")))
                {
                    DatabaseFolderPath = DefaultDatabaseFolderPath;
                    DatabaseFileName = "OpticsProDB.opdb";
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Database().Debug(ex, "Could not upgrade v6 database");
            }
            return false;
        }

        /// <summary>
        /// AutoReset false makes the timer fire once. The handler saves and re-arms it only while
        /// the database is open, so timer saves never overlap and stop once the database closes.
        /// Elapsed is raised on a thread-pool thread, not the UI thread.
        /// </summary>
        private void InitAutoSave()
        {
            autoSaveTimer = new Timer(autoSaveInterval) { AutoReset = false };
            autoSaveTimer.Elapsed += (s, a) =>
            {
                if (IsDatabaseOpened)
                {
                    SaveDatabase();
                    StartAutoSave();
                }
            };
        }

        private void StartAutoSave()
        {
            if (autoSaveTimer != null)
            {
                autoSaveTimer.Start();
            }
        }

        private void StopAutoSave()
        {
            if (autoSaveTimer != null)
            {
                autoSaveTimer.Stop();
            }
        }

        /// <summary>
        /// Raised on every CloseDatabase call, including those made from RestoreDatabase,
        /// ImportDatabase, ReloadDatabase and CloseService.
        /// </summary>
        private void OnDatabaseClosed()
        {
            var eventHandler = DatabaseClosed;
            if (eventHandler != null)
            {
                eventHandler();
            }
        }
    }
}
