using System;
using System.IO;
using System.Linq;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using PelveNex;
using PelveNex.CorrectionEngine;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    /// <summary>
    /// DopFolderHandler is a singleton class that provides facilities to manage Dop folders
    /// </summary>
    public class DopFolderHandler : SingletonProviderBase<DopFolderHandler>
    {
        /// <summary>
        /// The cache is keyed by folder path with trailing slashes removed, and is emptied whenever
        /// the database closes so no entity from a closed context survives.
        /// </summary>
        private readonly IDirectoryHelper directoryHelper;
        private readonly DopPathCache<EFDOPFolder> folderCache;
        private readonly IDopVolumeService volumeService;
        private readonly IDopDatabaseService databaseService;
        private readonly DopFileSourceHandler fileSourceHandler;
        /// <summary>
        /// Ids for both plain folders and volumes come from the same "Folders" sequence, created on
        /// first use.
        /// </summary>
        readonly Lazy<DbSequenceIdHelper> folderSequenceIdHelper = new Lazy<DbSequenceIdHelper>(() => new DbSequenceIdHelper("Folders"));

        public DopFolderHandler() : this(DirectoryHelper.Instance)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DopFolderHandler"/> class.
        /// </summary>
        /// <param name="directoryHelper">The directoryHelper.</param>
        private DopFolderHandler([NotNull] IDirectoryHelper directoryHelper)
        {
            this.directoryHelper = directoryHelper;
            volumeService = Services.Helper.ServiceLocator().GetService<IDopVolumeService>();
            fileSourceHandler = Services.Helper.ServiceLocator().GetModule<IDopFileSourceHandler>() as DopFileSourceHandler;
            databaseService = Services.Helper.ServiceLocator().GetModule<IDopDatabaseService>();
            folderCache = new DopPathCache<EFDOPFolder>();
            // Subscribing here keeps the cache in step with the database for the singleton's whole
            // life; the handler never unsubscribes.
            databaseService.DatabaseClosed += folderCache.Clear;
        }

        /// <summary>
        /// Updates the name in database.
        /// </summary>
        /// <param name="sourceFilepath">The source filepath.</param>
        /// <param name="destinationFilepath">The destination filepath.</param>
        /// <returns>
        /// bool : Return the status of the name update.
        /// </returns>
        public bool UpdateNameInDatabase(string sourceFilepath, string destinationFilepath)
        {
            // Any failure, including a database save error, is reported as false rather than
            // thrown.
            bool updateStatus = false;
            try
            {
                sourceFilepath = PathHelper.RemoveTrailingSlashes(sourceFilepath);
                destinationFilepath = PathHelper.RemoveTrailingSlashes(destinationFilepath);
                var foundFolder = Find(sourceFilepath);
                if (foundFolder != null)
                {
                    string newFolderName = Path.GetFileName(destinationFilepath);
                    if (!string.IsNullOrEmpty(newFolderName))
                    {
                        // A different record already holding the new name under the same parent
                        // would clash after the rename, so it is merged into the renamed folder
                        // and then deleted.
                        EFDOPFolder efDopFolder = DOPDB.EDMContext.Folders.FirstOrDefault(f => f.Name == newFolderName && f.ParentFolderId == foundFolder.ParentFolderId && f.Id != foundFolder.Id);
                        if (efDopFolder != null)
                        {
                            LoadFolderRelatedEntities(efDopFolder);
                            // Only file sources that some project item still uses are candidates
                            // to move, and only those whose file exists on disk are actually
                            // reparented; the rest go with the deleted record.
                            var nonExistingFilesSources = new List<EFDOPFileSource>(efDopFolder.FileSources.Where(fs => fs.Items.OfType<EFDOPInputItem>().Any(ii => ii.ProjectItems.Any())));
                            foreach (var efFileSource in nonExistingFilesSources)
                                if (File.Exists(efFileSource.FullPath))
                                    efFileSource.ParentFolder = foundFolder;

                            DOPDB.EDMContext.DeleteObject(efDopFolder);
                        }

                        // The rename is saved before any cache entry changes, so a failed save
                        // leaves the cache as it was.
                        foundFolder.Name = newFolderName;
                        databaseService.SaveDatabase();

                        EFDOPFolder oldFolder = null;
                        // The destination path may still map to the merged, now deleted record;
                        // its file sources are evicted from the file cache too.
                        FolderCache.TryRemove(destinationFilepath, out oldFolder);
                        if (oldFolder != null)
                        {
                            var files = DOPDB.EDMContext.Sources.OfType<EFDOPFileSource>()
                                .Where(s => s.ParentFolder.Id == oldFolder.Id);
                            foreach (var fileSource in files)
                            {
                                EFDOPFileSource cachedFileSource;
                                DopFileSourceHandler.FileCache.TryRemove(Path.Combine(destinationFilepath, fileSource.Name), out cachedFileSource);
                            }
                        }

                        // The folder is now cached under its new path; the source path entry is
                        // dropped.
                        EFDOPFolder staleFolder;
                        FolderCache.TryRemove(sourceFilepath, out staleFolder);
                        FolderCache[destinationFilepath] = foundFolder;
                        updateStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                updateStatus = false;
            }
            return updateStatus;
        }

        /// <summary>
        /// Determines whether folder possesing volume is present.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <returns>
        ///   <c>true</c> if [is folder possessing volume is present] [the specified folder]; otherwise, <c>false</c>.
        /// </returns>
        public bool ValidateVolume(IDopFolder folder)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }
            try
            {
                string folderFullPath = folder.FullPath;
                if (!Directory.Exists(folderFullPath))
                {
                    return false;
                }
                string folderFullPathRoot = Path.GetPathRoot(folderFullPath);
                // For a UNC root such as \\server\share, only \\server is kept, so the serial
                // lookup runs on the machine part.
                if (folderFullPathRoot.StartsWith(@"\\"))
                {
                    string[] split = folderFullPathRoot.Split('\\');
                    folderFullPathRoot = @"\\" + split[2];//UNC path contains 4 /, \\Machinename\Disk
                }

                IDopVolume volume;
                // Slashes are stripped from both sides so that the same volume written with either
                // separator, or with a trailing one, still compares equal.
                var volumeSerialId = this.volumeService.ReplaceVolumeWithSerial(folderFullPathRoot).Replace("\\", string.Empty).Replace("/", string.Empty);
                volume = folder.GetVolume();
                return volumeSerialId == volume.UniqueId.Replace("\\", string.Empty).Replace("/", string.Empty);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #region Internal methods

        internal DopPathCache<EFDOPFolder> FolderCache
        {
            get { return folderCache; }
        }

        /// <summary>
        /// Removes from database the folders that are deleted from file system.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="folderId">The folder id.</param>
        internal void RemoveDeletedSubFolders(string folderPath, long folderId)
        {
            // An upgradeable read lock is taken first so the common case of nothing to delete
            // never takes the write lock.
            using (DOPDB.Instance.Lock(DbLockMode.UpgradableRead))
            {
                IEnumerable<EFDOPFolder> cachedDatabaseSubFolders = from v in DOPDB.EDMContext.Folders
                                               where v.ParentFolderId == folderId
                                               select v;
                if (!cachedDatabaseSubFolders.Any())
                {
                    return;
                }
                var diskSubFolderNames = new HashSet<string>(Directory.GetDirectories(folderPath).Select(Path.GetFileName));
                // ToList fixes the set of stale folders before the write lock is taken and the
                // records are deleted.
                cachedDatabaseSubFolders = cachedDatabaseSubFolders.Where(f => !diskSubFolderNames.Contains(f.Name)).ToList();
                if (!cachedDatabaseSubFolders.Any())
                {
                    return;
                }
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    IList<EFDOPFolder> folderToDelete = new List<EFDOPFolder>();
                    foreach (var efDopFolder in cachedDatabaseSubFolders)
                    {
                        //only folders whose files are not used by any project are removed from the database
                        if (!efDopFolder.FileSources.Any(fs => fs.Items.Any(fsi => (fsi is EFDOPInputItem) && ((EFDOPInputItem)fsi).ProjectItems.Any())))
                        {
                            var currentPath = Path.Combine(folderPath, efDopFolder.Name);
                            //Remove the folder from the cache
                            EFDOPFolder removedFolder;
                            FolderCache.TryRemove(currentPath, out removedFolder);
                            // Related entities are loaded so that the delete also removes the file
                            // sources that refer to this folder.
                            LoadFolderRelatedEntities(efDopFolder);
                            folderToDelete.Add(efDopFolder);
                        }
                    }
                    //we remove the folder and all file sources which refers to this one
                    DOPDB.EDMContext.DeleteObjects(folderToDelete);
                    databaseService.SaveDatabase();
                }
            }
        }

        /// <summary>
        /// Gets a folder from given path and parent folder id.
        /// </summary>
        /// <param name="folderPath">The folder path (not trailing with / or \).</param>
        /// <param name="parentFolderId">The parent folder id.</param>
        /// <returns>The folder for given path and parent. Null if not found</returns>
        // internal ==> !!! unit test iterface !!!
        internal EFDOPFolder Find(string folderPath, long parentFolderId)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return null;
            }
            folderPath = PathHelper.RemoveTrailingSlashes(folderPath);
            EFDOPFolder folder;
            if (FolderCache.TryGetValue(folderPath, out folder))
            {
                // we're not sure the folder is in cache
                if (!directoryHelper.TryExists(folder.FullPath) || folder.FullPath != folderPath)
                {
                    EFDOPFolder removedFolder;
                    FolderCache.TryRemove(folderPath, out removedFolder);
                    folder = null;
                }
            }
            if (folder == null)
            {
                string folderName = Path.GetFileName(folderPath);
                if (string.IsNullOrEmpty(folderName))
                {
                    // For a root such as C:\ GetFileName returns empty, so the whole path serves
                    // as the name.
                    folderName = folderPath;
                }
                using (DOPDB.Instance.Lock(DbLockMode.Read))
                {
                    try
                    {
                        if (parentFolderId >= 0)
                        {
                            folder = DOPDB.EDMContext.Folders.SingleOrDefault(folderDB => folderDB.Name == folderName && folderDB.ParentFolderId == parentFolderId);
                        }
                        else
                        {
                            string volumeSerial = volumeService.ReplaceVolumeWithSerial(folderPath);
                            folder = DOPDB.EDMContext.Folders.OfType<EFDOPVolume>().SingleOrDefault(v => v.UniqueId == volumeSerial);
                            //Remove ending Separator for mac directory to save into DB.
                            if (folder != null && !folder.Name.Equals(folderPath.Replace("\\", string.Empty).Replace("/", string.Empty), StringComparison.InvariantCultureIgnoreCase))
                            {
                                folder.Name = folderPath.Replace("\\", string.Empty).Replace("/", string.Empty);
                            }
                        }
                    }
                    finally
                    {
                        // Caching sits in finally so a record found before SingleOrDefault throws
                        // on duplicates is still cached.
                        if (folder != null)
                        {
                            //update folder path in cache
                            FolderCache[folderPath] = folder;
                        }
                    }
                }
            }

            return folder;
        }

        /// <summary>
        /// Gets a folder from given path.
        /// </summary>
        /// <param name="folderPath">The folder path (not trailing with / or \).</param>
        /// <returns>The folder for given path. Null if not found</returns>
        // internal ==> !!! unit test iterface !!!
        internal EFDOPFolder Find(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return null;
            }

            EFDOPFolder folder;
            FolderCache.TryGetValue(folderPath, out folder);

            // we're not sure the folder is in cache
            if (folder == null)
            {
                // The path is walked one segment at a time from the volume root, each step using
                // the previous folder's Id as parent; the walk stops at the first missing segment
                // and returns null.
                var folders = folderPath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                // In the case you are on windows, you need to split it into BDD volumes
                var cursor = 0;
                var folderPathToSearch = folders[cursor++] + Path.DirectorySeparatorChar;
                long parentFolderId = -1;
                do
                {
                    folder = Find(folderPathToSearch, parentFolderId);
                    if (folder != null)
                    {
                        folderPathToSearch = Path.Combine(folderPathToSearch, folders[cursor++]);
                        parentFolderId = folder.Id;
                    }
                }
                while (folder != null && cursor < folders.Length);
                // The loop exits after advancing past the last segment without looking it up, so
                // the full path is found here.
                if (cursor == folders.Length && folder != null)
                {
                    folder = Find(folderPathToSearch, parentFolderId);
                }
            }

            return folder;
        }

        /// <summary>
        /// Creates a folder.
        /// </summary>
        /// <param name="folderPath">The folder path (not trailing with / or \).</param>
        /// <param name="parentFolderId">The parent folder id.</param>
        /// <returns>The created folder</returns>
        // internal ==> !!! unit test iterface !!!
        internal EFDOPFolder Create(string folderPath, long parentFolderId)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return null;
            }

            using (DOPDB.Instance.Lock(DbLockMode.UpgradableRead))
            {
                // Find runs before SaveFolder under the same upgradeable lock so a concurrent
                // caller cannot add a second record for the same folder.
                return Find(folderPath, parentFolderId) ?? SaveFolder(folderPath, parentFolderId);
            }
        }

        /// <summary>
        /// Creates folders recursively.
        /// </summary>
        /// <param name="folderPath">The folder path (not trailing with / or \).</param>
        /// <param name="root">The eventual root folder.</param>
        /// <returns>The created folder</returns>
        // internal ==> !!! unit test iterface !!!
        internal EFDOPFolder CreateFullPath(string folderPath, EFDOPVolume root = null)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return null;
            }

            EFDOPFolder folder;
            // Empty entries are dropped, so a UNC path's leading separators vanish and are put
            // back on the first segment below.
            string[] folders = folderPath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            if (folders.Length == 0)
            {
                return null;
            }

            //recreate the UNC path if necessary
            if (folderPath.StartsWith(@"\\"))
            {
                folders[0] = @"\\" + folders[0];
            }
            else if (folderPath.StartsWith(@"//"))
            {
                folders[0] = @"//" + folders[0];
            }

            var cursor = 0;
            // A given root volume stands in for the first segment, so the walk starts one segment
            // in and under the root's Id.
            long parentFolderId = root == null ? -1 : root.Id;
            if (root != null)
            {
                cursor++;
                if (cursor == folders.Length)
                {
                    return root;
                }
            }
            var folderPathToCreate = folders[cursor++] + Path.DirectorySeparatorChar;
            do
            {
                folder = Create(folderPathToCreate, parentFolderId);
                if (folder != null && cursor < folders.Length)
                {
                    folderPathToCreate = Path.Combine(folderPathToCreate, folders[cursor++]);
                    parentFolderId = folder.Id;
                }
            }
            while (folder != null && cursor < folders.Length);
            // The last segment is created here, since the loop ends once the cursor reaches the
            // end without creating it.
            if (cursor == folders.Length)
            {
                if (folder != null)
                {
                    folder = Create(folderPathToCreate, parentFolderId);
                }
            }
            return folder;
        }


        // internal ==> !!! unit test iterface !!!
        internal EFDOPVolume CreateVolume(string folderPath, bool unreachableVolume)
        {
            folderPath = PathHelper.RemoveTrailingSlashes(folderPath);
            string folderName = Path.GetFileName(folderPath);
            if (string.IsNullOrEmpty(folderName))
            {
                folderName = folderPath;
            }

            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                string uniqueId = null;
                string volumeType = null;

                if (unreachableVolume)
                {
                    // Unreachable volumes get a negative id derived from the name's hash, kept
                    // apart from the serial ids of real volumes; it depends on string hashing,
                    // which is not stable across runtimes.
                    uniqueId = (Math.Abs(folderName.GetHashCode()) * -1).ToString();
                    volumeType = "UnreachableVolume";
                }
                else
                {
                    //If the volume is realworld create a new volume with some rules
                    uniqueId = volumeService.ReplaceVolumeWithSerial(folderPath);

                    //   rules : if it's a serial number et not removable => it's a real local volume
                    Guid uniqueIdAsGuid;
                    // Only a serial that parses as a Guid is treated as local; anything else,
                    // including a share path, is classed as network.
                    if (Guid.TryParse(uniqueId, out uniqueIdAsGuid))
                    {
                        volumeType = volumeService.IsRemovableDrive(folderPath) ? VolumeType.Removable.ToString() : VolumeType.Local.ToString();
                    }
                    else //  other case compute like a network device
                    {
                        volumeType = VolumeType.Network.ToString();
                    }
                }

                var folder = new EFDOPVolume
                {
                    Id = folderSequenceIdHelper.Value.GetNext(),
                    Name = folderName,
                    UniqueId = uniqueId,
                    Type = volumeType,
                    ModificationDate = DateTime.UtcNow
                };
                DOPDB.EDMContext.Folders.AddObject(folder);
                databaseService.SaveDatabase();
                return folder;
            }
        }

        // internal ==> !!! unit test iterface !!!
        internal EFDOPFolder SaveFolder(string folderPath, long parentFolderId)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return null;
            }

            //remove trailing /
            folderPath = PathHelper.RemoveTrailingSlashes(folderPath);
            EFDOPFolder folder;
            string folderName = Path.GetFileName(folderPath);

            if (parentFolderId >= 0)
            {
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    folder = new EFDOPFolder
                    {
                        Id = folderSequenceIdHelper.Value.GetNext(),
                        Name = folderName,
                        ParentFolderId = parentFolderId,
                        ModificationDate = DateTime.UtcNow
                    };
                    DOPDB.EDMContext.Folders.AddObject(folder);
                    databaseService.SaveDatabase();
                }
            }
            else
            {
                folder = CreateVolume(folderPath, false);
            }

            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                try
                {
                    // The folder is cached only when a fresh lookup misses it, so an entry that
                    // Find has already cached is not overwritten.
                    if (Find(folderPath, parentFolderId) == null)
                    {
                        FolderCache[folderPath] = folder;
                    }
                }
                catch (Exception)
                {
                    // A failed lookup makes the method return null even though the record was
                    // already saved.
                    folder = null;
                }
            }
            return folder;
        }

        private void LoadFolderRelatedEntities(EFDOPFolder deletedFolder)
        {
            using (DOPDB.Instance.Lock(DbLockMode.Read))
            {
                foreach (EFDOPFileSource efDopFileSource in DOPDB.EDMContext.Sources.OfType<EFDOPFileSource>().Where(fs => fs.ParentFolder.Id == deletedFolder.Id))
                {
                    fileSourceHandler.LoadFileSourceRelatedEntities(efDopFileSource, true);
                }
            }
        }
        #endregion
    }
}
