using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex;
using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;
// The v7 model's framework assembly (System.Data.Entity) holds names that EntityFramework 6 also
// holds; this catalogue runs on EntityFramework 6.
using EntityException = System.Data.Entity.Core.EntityException;
using EntityState = System.Data.Entity.EntityState;
using OptimisticConcurrencyException = System.Data.Entity.Core.OptimisticConcurrencyException;

namespace LandeZa.OpticsPro.Database
{
    /// <summary>
    /// Manages project save/load
    /// </summary>
    public class DOPDB : SingletonProviderBase<DOPDB>, IDopDb
    {
        /// <summary>
        /// Resolved lazily so the service locator is only queried the first time a save needs the
        /// sidecar service.
        /// </summary>
        private readonly Lazy<ISidecarService> sidecarService;
        /// <summary>
        /// Recursive acquisition is allowed because SaveChanges takes the write lock and may call
        /// code that locks again on the same thread.
        /// </summary>
        private readonly ReaderWriterLockSlim locker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        
        /// <summary>
        /// the global ObjectContext associated to the database
        /// </summary>
        private OpticsProDBEntities edmContext;

        /// <summary>
        /// Database version number, read from the user_version pragma
        /// </summary>
        private long databaseVersion;

        /// <summary>
        /// Connections string used to access database.<br/>
        /// Must be a EDM connection string not a SQLite connection string only.
        /// </summary>
        private ConnectionStringSettings edmConnectionString;

        /// <summary>
        /// The returned handle must be disposed on the same thread that acquired it;
        /// ReaderWriterLockSlim requires exits from the owning thread. Without a mode (the
        /// handlers' plain Lock() around their queries) it is a read lock.
        /// </summary>
        public IDisposable Lock(DbLockMode mode = DbLockMode.Read)
        {
            return new DbLock(locker, mode);
        }

        /// <summary>
        /// When success is false, disposing the returned handle throws, so callers must check
        /// success before wrapping it in a using block.
        /// </summary>
        public IDisposable TryLock(DbLockMode mode, int tryLockTimeout, out bool success)
        {
            return new DbLock(locker, mode, tryLockTimeout, out success);
        }

        /// <summary>
        /// Production path: the sidecar service comes from the service locator, resolved on first
        /// use.
        /// </summary>
        public DOPDB() : this(new Lazy<ISidecarService>(() => Services.Helper.ServiceLocator().GetModule<ISidecarService>()))
        {
        }

        /// <summary>
        /// Constructor with injected dependencies. Only for test purpose.
        /// </summary>
        /// <param name="sidecarService"></param>
        internal DOPDB(Lazy<ISidecarService> sidecarService)
        {
            // Fails early so a missing dependency never surfaces later as a null reference during
            // SaveChanges.
            if (sidecarService == null) throw new ArgumentNullException("sidecarService");

            this.sidecarService = sidecarService;
        }

        /// <summary>
        /// Method used to safely close the database
        /// Destructor of the Dop DB
        /// </summary>
        ~DOPDB()
        {
            // The context may already be null after Terminate, which clears it without disposing.
            if (edmContext != null)
            {
                edmContext.Dispose();
            }
        }

        #region properties

        /// <summary>
        /// SQLite connection extracted from the context
        /// </summary>
        public static SQLiteConnection Connection
        {
            get
            {
                // Returns null if the entity connection is not an EntityConnection or the store
                // connection is not SQLite; it throws if no context is open, because EDMContext is
                // then null.
                EntityConnection entityConnection = EDMContext.Connection as EntityConnection;
                if (entityConnection != null)
                {
                    return entityConnection.StoreConnection as SQLiteConnection;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns current database version number, if uninitialized returns 0.
        /// </summary>
        public static long DatabaseVersion { get { return Instance.databaseVersion; } }


        internal OpticsProDBEntities EDMContextInternal { get { return edmContext; } }

        /// <summary>
        /// Context for Entity Framework
        /// </summary>
        public static OpticsProDBEntities EDMContext { get { return Instance.edmContext; } }

        /// <summary>
        /// Returns all Items
        /// </summary>
        /// <param name="query">a query that selects entities in the database</param>
        /// <returns>The result of the query on all items</returns>
        public IEnumerable<EFDOPItem> GetAllItems(Func<IQueryable<EFDOPItem>, IEnumerable<EFDOPItem>> query)
        {
            // Input and output items are queried separately and concatenated, so the same query
            // runs twice and the results keep that order: inputs first, then outputs.
            return query(EDMContext.Items.OfType<EFDOPInputItem>()).Concat(query(EDMContext.Items.OfType<EFDOPOutputItem>()));
        }

        public bool IsEmpty
        {
            // Throws a NullReferenceException when no database is open.
            get { return !edmContext.Projects.Any(); }
        }

        /// <summary>
        /// EDM Connection string
        /// </summary>
        public ConnectionStringSettings ConnectionStringSettings
        {
            get
            {
                return edmConnectionString;
            }
        }

        public string DatabaseFilePath
        {
            get;
            private set;
        }

        public int ExecuteSQLCommand(string commandText, params object[] parameters)
        {
            if (EDMContext == null)
            {
                // -1 signals that no database is open, distinct from a command that affected zero
                // rows.
                return -1;
            }
            return EDMContext.ExecuteStoreCommand(commandText, parameters);
        }

        public IEnumerable<T> ExecuteSQLQuery<T>(string commandText, params object[] parameters)
        {
            if (EDMContext == null)
            {
                // Callers get null, not an empty sequence, when no database is open.
                return null;
            }
            return EDMContext.ExecuteStoreQuery<T>(commandText, parameters);
        }
        #endregion

        #region global methods
        /// <summary>
        /// saves the database to the designated location destPath
        /// </summary>
        /// <param name="destPath">where to expor the current database (non null)</param>
        public bool CopyDatabase(string sourceFile, string destPath)
        {
            if (String.IsNullOrEmpty(destPath))
            {
                Log.Helper.Database().Error("DOPDB.CopyDatabase, destination path cannot be empty");
                return false;
            }
            if (String.IsNullOrEmpty(sourceFile))
            {
                Log.Helper.Database().Error("DOPDB.CopyDatabase, source path cannot be empty");
                return false;
            }

            // Plain string comparison, so a trailing separator or a different case in destPath
            // makes the paths differ and the copy proceeds.
            if (Path.GetDirectoryName(sourceFile) == destPath)
            {
                // Source already in dest path, nothing to do
                return true;
            }

            string oldPath = sourceFile;
            string newPath = Path.Combine(destPath, Path.GetFileName(sourceFile));

            // An existing file at the destination is reused as is and never overwritten, even if
            // it differs from the source.
            if (!File.Exists(newPath))
            {
                // Copy if file doesn't exist
                try
                {
                    File.Copy(sourceFile, newPath);
                }
                catch
                {
                    return false;
                }
            }

            var hasValidFile = false;

            // OpenDatabase does not open over an existing context, because InitializeEDM keeps the
            // current one. In practice this only switches files after Terminate.
            try
            {
                if (!OpenDatabase(newPath))
                {
                    throw new InvalidOperationException("DOPDB.CopyDatabase: copied database could not be opened");
                }
                hasValidFile = true;
            }
            catch
            {
                // On failure the source file is reopened so the application keeps a working
                // catalogue, but the method still returns false.
                OpenDatabase(oldPath);
            }

            return hasValidFile;
        }

        /// <summary>
        /// Checks whether the database file is present and valid (user_version pragma)
        /// </summary>
        /// <param name="path">path to the file</param>
        /// <returns>true if the the database is valid, false otherwise</returns>
        public bool VerifyDatabaseFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // A file whose user_version was never set reads 0 and counts as invalid.
            var conString = String.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True", path);

            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(conString))
                {
                    connection.Open();

                    long version;
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = "pragma main.user_version";
                        version = (long)command.ExecuteScalar();
                    }

                    connection.Close();

                    return version != 0L;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the database whose file path is given in the parameter
        /// </summary>
        /// <param name="filePath">the full path to the database file</param>
        /// <returns>true if the database was opened successfully, false otherwise</returns>
        public bool OpenDatabase(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                Fail("DOPDB.OpenDatabase: File path cannot be null or empty");
                return false;
            }

            if (!File.Exists(filePath))
            {
                Fail("DOPDB.OpenDatabase: Database file does not exist");
                return false;
            }

            // DatabaseFilePath is only updated once both checks pass.
            return Initialize(filePath);
        }

        /// <summary>
        /// fails with a message that will be recorded in the log
        /// </summary>
        /// <param name="message">error message to display</param>
        public void Fail(string message)
        {
            Log.Helper.Database().Error(message);
        }

        /// <summary>
        /// Closes and removes all connection and viewer to the database
        /// <br/>The database has to be recreated or opened again for use.
        /// </summary>
        /// <param name="save">set to false if you don't want to save all changes</param>
        public void Terminate(bool save = true)
        {
            // Cleared first so the path no longer points to a closed database, even if saving
            // throws.
            DatabaseFilePath = null;
            if (edmContext != null)
            {
                if (save)
                {
                    SaveChanges();
                }
                edmContext.Connection.Close();
                edmContext = null;
                // The double collect with a wait for finalizers lets finalizable SQLite handles be
                // released, so the file is unlocked before it is moved or reopened.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// save all changes to the database. Changes will be useless if not called.
        /// </summary>
        public void SaveChanges()
        {
            if (edmContext != null)
            {
                using (Lock(DbLockMode.Write))
                {
                    try
                    {
                        // A set, so a source shared by several modified items gets its sidecar
                        // saved once.
                        var modifiedFileSources = new HashSet<IDopFileSource>();

                        // Dump runs on every save, even when debug logging is off.
                        Log.Helper.Database().Debug(edmContext.ObjectStateManager.Dump());

                        // ToList takes a snapshot, because OnBeforeSaveChanges may add or change
                        // entries while the loop runs.
                        foreach (var objectState in edmContext.ObjectStateManager.GetObjectStateEntries(EntityState.Added | EntityState.Modified)
                                                        .Where(e => e != null && e.Entity is EFDOPItem)
                                                        .Select(e => new { e.Entity, e.State }).ToList())
                        {
                            if (objectState == null)
                            {
                                Log.Helper.Database().Error("Null entity in ObjectStateManager");
                                continue;
                            }
                            
                            ((EFDOPItem)objectState.Entity).OnBeforeSaveChanges(objectState.State);

                            // input item are isolated and have a link to file sources
                            // if an input item has been modified, we must save the source sidecar, if it exists
                            if (objectState.Entity is IDopInputItem
                                && sidecarService.Value.AutoSaveSidecars
                                && objectState.State != EntityState.Unchanged)
                            {
                                // Sidecars are only considered for file-based sources; other
                                // source kinds are skipped.
                                var fileSource = ((EFDOPItem) objectState.Entity).Source as IDopFileSource;
                                if (fileSource != null)
                                {
                                    if (sidecarService.Value.SourceHasSidecar(fileSource) || ((IDopItem)objectState.Entity).MustSaveSidecar)
                                    {
                                        modifiedFileSources.Add(fileSource);
                                    }
                                }
                            }
                        }

                        // Must save sidecar or if source has already a sidecar : is automatic
                        if (sidecarService.Value.AutoSaveSidecars)
                        {
                            // Shared across all calls to SaveForFileSource through ref, so each
                            // call can see whether an earlier source has already saved.
                            bool sidecarSaved = false;
                            foreach (var source in modifiedFileSources)
                            {
                                // Sources with no remaining input items, for example after
                                // deletion, get no sidecar.
                                if (source.Items.OfType<EFDOPInputItem>().Any())
                                {
                                    sidecarService.Value.SaveForFileSource(source, ref sidecarSaved);
                                }
                            }
                        }

                        // Sidecars are written before the database commit, so if the commit fails,
                        // files on disk may already reflect unsaved changes.
                        edmContext.SaveChanges();

                    }
                    catch (OptimisticConcurrencyException e)
                    {
                        Log.Helper.Database().Error(e, "OptimisticConcurrencyException");
                        // ClientWins overwrites the stored values with the in-memory ones, then
                        // saves again. A second failure here is not caught.
                        edmContext.Refresh(RefreshMode.ClientWins, e.StateEntries.Where(s => !s.IsRelationship && s.Entity != null).Select(s => s.Entity));
                        edmContext.SaveChanges(SaveOptions.None);
                    }
                    catch (Exception ex)
                    {
                        Log.Helper.Database().Error(ex);
                        // Rethrown after logging so callers see the failure; the write lock is
                        // still released by the using block.
                        throw;
                    }                        
                }
            }
        }
        #endregion

        private bool Initialize(string filePath)
        {
            bool initialized;
            
            try
            {
                if (InitializeEDM(filePath))
                {
                    if (edmContext == null)
                    {
                        return false;
                    }

                    // Read user version from database
                    var pragmaVersion = edmContext.ExecuteStoreQuery<long>("pragma main.user_version").ToList();
                    if (pragmaVersion.Any())
                    {
                        databaseVersion = pragmaVersion.Single();
                    }

                    var performances = "PRAGMA auto_vacuum=1;";
                    performances += "PRAGMA count_changes=0;";
                    performances += "PRAGMA empty_result_callbacks=1;";

                    // Set SQLite pragmas for performances
                    edmContext.ExecuteStoreCommand(performances);
                }
                else
                {
                    return false;
                }
                initialized = true;
            }
            catch (EntityException ee)
            {
                if (edmContext != null)
                {
                    edmContext.Dispose();
                    edmContext = null;
                }

                Log.Helper.Database().Error(ee, "EntityException in DOPDB Initialize: " + ee.Message);
                initialized = false;
            }
            catch (Exception ex)
            {
                Log.Helper.Database().Error(ex, "Exception in DOPDB Initialize");
                initialized = false;
            }

            // Set even when reading the opened file failed, so the path can point to a file that
            // is not open.
            DatabaseFilePath = filePath;

            return initialized;
        }

        private bool InitializeEDM(string filePath)
        {
            var ok = false;
            if (edmContext == null)
            {
                // Double-checked: the outer test avoids taking the lock, and the inner one stops
                // two threads from both creating a context.
                using (Instance.Lock(DbLockMode.Write))
                {
                    if (edmContext == null)
                    {
                        #region edm

                        // Pooling is off so closing the connection really releases the file. WAL
                        // with Normal sync trades durability of the last commits for write speed.
                        var sqliteBuilder = new SQLiteConnectionStringBuilder
                        {
                            DataSource = filePath,
                            DateTimeKind = DateTimeKind.Utc,
                            DefaultIsolationLevel = IsolationLevel.ReadCommitted,
                            ForeignKeys = true,
                            JournalMode = SQLiteJournalModeEnum.Wal,
                            Pooling = false,
                            SyncMode = SynchronizationModes.Normal
                        };

                        var csb = new EntityConnectionStringBuilder
                        {
                            Metadata = "res://*/EF.DOPEDM.csdl|res://*/EF.DOPEDM.ssdl|res://*/EF.DOPEDM.msl",
                            Provider = "System.Data.SQLite",
                            ProviderConnectionString = sqliteBuilder.ConnectionString
                        };

                        // The name is only a label; the actual target is set by
                        // ProviderConnectionString.
                        edmConnectionString = new ConnectionStringSettings("DOPDBv7Entities", csb.ConnectionString, "System.Data.EntityClient");
                        try
                        {
                            SQLiteDbConfiguration.Register();
                            edmContext = new OpticsProDBEntities(edmConnectionString.ConnectionString);
                            // Ensure that connection is open
                            edmContext.Connection.Open();
                            // Subscribed once per context, so items removed from tracking raise
                            // their deletion event.
                            edmContext.ObjectStateManager.ObjectStateManagerChanged += ObjectStateManager_ObjectStateManagerChanged;
                            ok = true;
                        }
                        catch (Exception ex)
                        {
                            if (edmContext != null)
                            {
                                edmContext.Dispose();
                                edmContext = null;
                            }
                            string exMsg = ex.Message;
                            Log.Helper.Database().Error("Error initializing EDM: {0}", exMsg);
                            ok = false;
                        }

                        #endregion
                    }
                }
            }
            // Also reports true when a context on the same file already exists, for example one
            // created first by another thread.
            if (edmContext != null && IsOpenOn(filePath))
            {
                ok = true;
            }
            return ok;
        }

        private bool IsOpenOn(string filePath)
        {
            var csb = new EntityConnectionStringBuilder(edmConnectionString.ConnectionString);
            var sqliteBuilder = new SQLiteConnectionStringBuilder(csb.ProviderConnectionString);
            return string.Equals(Path.GetFullPath(sqliteBuilder.DataSource), Path.GetFullPath(filePath), StringComparison.OrdinalIgnoreCase);
        }

        void ObjectStateManager_ObjectStateManagerChanged(object sender, CollectionChangeEventArgs e)
        {
            // Fires for any removal from tracking, including detach, not only for deletes.
            if (e.Action == CollectionChangeAction.Remove)
            {
                if (e.Element is EFDOPItem)
                {
                    ((EFDOPItem)e.Element).RaiseItemDeleted();
                }
            }
        }
    }
}
