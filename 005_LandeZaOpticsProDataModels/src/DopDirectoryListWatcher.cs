/*
 * Keeps an editable list of images in step with a local folder. StartMonitoring and StopMonitoring
 * pass their work to DispatcherHelper, and under a shared lock create or dispose a
 * FileSystemWatcherEx whose four callbacks all feed one BackgroundQueue. WatcherUpdate handles
 * each queued event by adding, renaming, removing or reloading list items, or by resyncing the
 * whole list when the event concerns the watched folder itself. Removals also delete the file's
 * database entries and save the database. Content changes reload metadata for the stored file
 * source.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Image;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.DataModels
{
    internal class DopDirectoryListWatcher : IDopListWatcher
    {
        /// <summary>
        /// Milliseconds that CreateFile and UpdateFile wait for a file to become openable;
        /// CheckFileIsUsed polls in 50 ms steps, so 15000 allows 300 retries.
        /// </summary>
        const int MaxFileLockDelay = 15000;
        readonly IDopFileSourceHandler fileSourceHandler;
        readonly IDopDatabaseService databaseService;
        readonly IDopItemFactory itemsFactory;
        readonly IMetadataLoader metaDataLoader;
        readonly IEditableDopList directoryList;
        /// <summary>
        /// Guards directoryWatcher so that start and stop never interleave.
        /// </summary>
        readonly object Locker = new object();
        /// <summary>
        /// Every watcher callback only enqueues here, and WatcherUpdate processes each item after
        /// checking its cancellation flag.
        /// </summary>
        readonly BackgroundQueue<FileSystemEventArgsEx> watcherUpdateQueue;
        /// <summary>
        /// Null while not monitoring; StartMonitoringSync creates it only when it is null.
        /// </summary>
        FileSystemWatcherEx directoryWatcher;

        public DopDirectoryListWatcher(IEditableDopList directoryList, IDopItemFactory factory, IDopDatabaseService databaseService,
            IDopFileSourceHandler dopFileSourceHandler, IMetadataLoader metaDataLoader)
        {
            if (directoryList == null)
            {
                throw new ArgumentNullException("directoryList");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            if (databaseService == null)
            {
                throw new ArgumentNullException("databaseService");
            }
            if (dopFileSourceHandler == null)
            {
                throw new ArgumentNullException("dopFileSourceHandler");
            }
            if (metaDataLoader == null)
            {
                throw new ArgumentNullException("metaDataLoader");
            }

            this.directoryList = directoryList;
            this.itemsFactory = factory;
            this.databaseService = databaseService;
            this.fileSourceHandler = dopFileSourceHandler;
            this.metaDataLoader = metaDataLoader;
            // WatcherUpdate is the queue's handler for every event the watcher reports.
            watcherUpdateQueue = new BackgroundQueue<FileSystemEventArgsEx>(WatcherUpdate);
        }


        public void StartMonitoring()
        {
            // The start is handed to DispatcherHelper rather than run here; StartMonitoringSync
            // does the actual work.
            DispatcherHelper.Instance.DispatchAsync(StartMonitoringSync);
        }


        public void StopMonitoring()
        {
            DispatcherHelper.Instance.DispatchAsync(StopMonitoringSync);
        }

        void StartMonitoringSync()
        {
            lock (Locker)
            {
                // A second start while already watching does nothing.
                if (directoryWatcher != null)
                return;

                string path = directoryList.DopListUri.ToWindowsPath();
                // Only local folders with a non-empty path are watched; remote or empty URIs leave
                // the list unmonitored without error.
                if (string.IsNullOrEmpty(path) || !directoryList.DopListUri.IsLocal)
                    return;

                try
                {
                    // All four event kinds share one handler, which defers the work to the queue
                    // instead of doing it inside the watcher callback.
                    directoryWatcher = new FileSystemWatcherEx(new DirectoryInfoEx(Path.GetFullPath(path)), false)
                    {
                        OnCreated = OnFileSystemWatcherUpdated,
                        OnDeleted = OnFileSystemWatcherUpdated,
                        OnRenamed = OnFileSystemWatcherUpdated,
                        OnChanged = OnFileSystemWatcherUpdated
                    };
                }
                catch (Exception ex)
                {
                    // A failure to watch is logged and leaves directoryWatcher null, so a later
                    // StartMonitoring can try again.
                    directoryWatcher = null;
                    Log.Helper.DataModels().Error(ex, "can't watch folder for directory list : {0}", path);
                }
            }
        }

        void StopMonitoringSync()
        {
            lock (Locker)
            {
                if (directoryWatcher != null)
                {
                    // The callbacks are cleared before Dispose, so the disposed watcher keeps no
                    // reference to this object's handler.
                    directoryWatcher.OnCreated = null;
                    directoryWatcher.OnDeleted = null;
                    directoryWatcher.OnRenamed = null;
                    directoryWatcher.OnChanged = null;
                    directoryWatcher.Dispose();
                    directoryWatcher = null;
                }

                // Pending events are cancelled even when no watcher existed; WatcherUpdate skips
                // any item already marked cancelled.
                watcherUpdateQueue.CancelAll();
            }
        }

        void OnFileSystemWatcherUpdated(object sender, FileSystemEventArgsEx args)
        {
            watcherUpdateQueue.AddWorkItem(args);
        }

        void WatcherUpdate(IWorkItem<FileSystemEventArgsEx> workItem)
        {
            if (workItem.IsCancelled)
                return;

            FileSystemEventArgsEx fileSystemEventArgs = workItem.Item;
            Log.Helper.DataModels().Trace("DopDirectoryListWatcher => Type:{0} / Folder:{1} / Name:{2} / FullPath: {3}", fileSystemEventArgs.ChangeType,
                fileSystemEventArgs.IsFolder, fileSystemEventArgs.Name, fileSystemEventArgs.FullPath);

            // Folder events matter only for the watched folder itself, and they trigger a full
            // comparison of list and disk; events for subfolders are ignored.
            if (fileSystemEventArgs.IsFolder)
            {
                if (directoryWatcher.Path == fileSystemEventArgs.FullPath)
                    SyncFiles(fileSystemEventArgs, workItem.CancellationToken);
                return;
            }

            switch (fileSystemEventArgs.ChangeType)
            {
                case WatcherChangeTypesEx.Renamed:
                RenameFile(fileSystemEventArgs as RenameEventArgsEx);
                break;

                case WatcherChangeTypesEx.Created:
                CreateFile(fileSystemEventArgs.FullPath);
                break;

                case WatcherChangeTypesEx.Deleted:
                DeleteFile(fileSystemEventArgs.Name, fileSystemEventArgs.FullPath);
                break;

                case WatcherChangeTypesEx.Changed:
                // A change reported on the root path triggers a full resync instead of a per-file
                // metadata reload.
                if (directoryWatcher.Path == fileSystemEventArgs.FullPath)
                    SyncFiles(fileSystemEventArgs, workItem.CancellationToken);
                else
                    UpdateFile(fileSystemEventArgs.Name, fileSystemEventArgs.FullPath);
                break;
               }
        }
        
        void RenameFile(RenameEventArgsEx renameEventArgs)
        {
            // Items are matched by file name only, and every item with the old name is renamed.
            var itemsToRename = directoryList.Items.Where(item => item.Name == renameEventArgs.OldName).ToArray();
            // A rename of a file the list does not hold is treated as a creation, so the new name
            // still goes through the extension and lock checks.
            if (!itemsToRename.Any())
            {
                CreateFile(renameEventArgs.FullPath);
                return;
            }

            foreach (var itemToRename in itemsToRename)
            {
                // When the item has a file source, the source is renamed as well, so both carry
                // the new name.
                if (itemToRename.Source != null)
                    ((IDopFileSource)itemToRename.Source).ChangeName(renameEventArgs.Name);
                itemToRename.Name = renameEventArgs.Name;
            }
        }

        void CreateFile(string fullPath)
        {
            // The cheap extension check comes first, so unsupported files never enter the
            // lock-wait loop.
            if (!ImageIO.Instance.IsSupportedFileFromExtension(fullPath))
                return;

            // Waits up to MaxFileLockDelay for another process to release the file; a file still
            // locked after that is skipped.
            if (CheckFileIsUsed(fullPath, MaxFileLockDelay))
            {
                Log.Helper.IO().Debug("File '{0}' is locked", fullPath);
                return;
            }

            // CheckFileIsUsed also returns false for a missing file, so existence is checked again
            // before any item is created.
            if (!System.IO.File.Exists(fullPath))
                return;

            Log.Helper.DataModels().Debug(string.Format("Watcher found new file: {0}", fullPath));
            IDopUri uri = new DopUri("dopinputitem", fullPath, new DopUriQuery("mode", "file"));

            var dopItems = itemsFactory.CreateDopItems(uri);
            // A null result from the factory leaves the list unchanged and is logged as an error.
            if (dopItems != null)
            {
                directoryList.AddItems(dopItems);
                return;
            }

            Log.Helper.DataModels().Error(string.Format("WatcherUpdate could not create item for {0}", fullPath));
        }

        void DeleteFile(string name, string fullPath)
        {
            // Deletion matches items by name alone; if none match, the database is not touched.
            var itemsToDelete = directoryList.Items.Where(item => item.Name == name).ToArray();
            if (!itemsToDelete.Any())
                return;

            directoryList.RemoveItems(itemsToDelete);
            // The lookup needs the concrete DopFileSourceHandler and finds the stored source by
            // full path. Entries are removed and the database saved only when a source is found.
            var efdopFileSource = ((DopFileSourceHandler)fileSourceHandler).Find(fullPath);
            if (efdopFileSource == null)
                return;

            fileSourceHandler.DeleteSourceEntries(efdopFileSource);
            databaseService.SaveDatabase();
        }

        void UpdateFile(string name, string fullPath)
        {
            // A file still locked after the wait is skipped, and its metadata stays as it was.
            if (CheckFileIsUsed(fullPath, MaxFileLockDelay))
            {
                Log.Helper.IO().Debug("File '{0}' is locked", fullPath);
                return;
            }

            var efdopFileSource = ((DopFileSourceHandler)fileSourceHandler).Find(fullPath);
            if (efdopFileSource == null)
                return;

            // Only metadata is reloaded; the list items themselves are not replaced.
            metaDataLoader.Load(efdopFileSource);
        }

        void SyncFiles(FileSystemEventArgsEx args, CancellationToken cancellationToken)
        {
            // Expected paths join the event folder with each item name and are compared with
            // Directory.GetFiles using case-sensitive string equality. For example, items a.jpg
            // and b.jpg with disk files b.jpg and c.jpg create c.jpg and delete a.jpg.
            var fileNames = directoryList.Items.ToArray().Select(i => Path.Combine(args.FullPath, i.Name)).ToArray();
            var diskFiles = Directory.GetFiles(args.FullPath);
            foreach (var newFile in diskFiles.Except(fileNames))
            {
                // Cancellation is checked before each file, so a stop ends the sync between files
                // but not during a CreateFile lock wait.
                if (cancellationToken.IsCancellationRequested)
                    return;
                CreateFile(newFile);
            }

            foreach (var deletedFile in fileNames.Except(diskFiles))
            {
                if (cancellationToken.IsCancellationRequested)
                    return;
                DeleteFile(Path.GetFileName(deletedFile), deletedFile);
            }
        }

        /// <summary>
        /// Returns false as soon as the file is missing or can be opened exclusively. Returns true
        /// only after more than maxDelay / 50 failures to open it.
        /// </summary>
        static bool CheckFileIsUsed(string filePath, uint maxDelay)
        {
            // With maxDelay 15000 this is 300: the 301st failed open returns true after 300
            // sleeps, about 15 seconds in all.
            uint loopMaxIndex = maxDelay / 50; 
            uint loopIndex = 0;

            while (true)
            {
                try
                {
                    if (!File.Exists(filePath))
                        return false;
                    // With FileShare.None the open succeeds only when no other handle is open on
                    // the file, so success means the file is free.
                    using (File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                        return false;
                }
                catch (IOException)
                {
                    // Sharing and lock violations, and any other IO failure, count toward the retry limit.
                    if (++loopIndex > loopMaxIndex)
                        return true;
                }

                Thread.Sleep(50);
            }
        }
    }
}
