// Stand-in for QuickZip.IO's FileSystemWatcherEx (not served by NuGet): watches a folder through
// the framework's FileSystemWatcher and hands each change to the handler set for its kind.
namespace System.IO
{
    [Flags]
    public enum WatcherChangeTypesEx
    {
        Created = 1,
        Deleted = 2,
        Changed = 4,
        Renamed = 8,
        All = Created | Deleted | Changed | Renamed
    }

    public class FileSystemEventArgsEx : EventArgs
    {
        public FileSystemEventArgsEx(WatcherChangeTypesEx changeType, string fullPath, bool isFolder)
        {
            ChangeType = changeType;
            FullPath = fullPath;
            Name = Path.GetFileName(fullPath);
            IsFolder = isFolder;
        }

        public WatcherChangeTypesEx ChangeType { get; private set; }

        public string FullPath { get; private set; }

        public string Name { get; private set; }

        public bool IsFolder { get; private set; }
    }

    public class RenameEventArgsEx : FileSystemEventArgsEx
    {
        public RenameEventArgsEx(string fullPath, string oldFullPath, bool isFolder)
            : base(WatcherChangeTypesEx.Renamed, fullPath, isFolder)
        {
            OldFullPath = oldFullPath;
            OldName = Path.GetFileName(oldFullPath);
        }

        public string OldFullPath { get; private set; }

        public string OldName { get; private set; }
    }

    public delegate void FileSystemEventHandlerEx(object sender, FileSystemEventArgsEx e);

    public class FileSystemWatcherEx : IDisposable
    {
        private readonly FileSystemWatcher watcher;

        public FileSystemWatcherEx(DirectoryInfoEx directory, bool includeSubdirectories)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            Path = directory.FullName;
            watcher = new FileSystemWatcher(Path)
            {
                IncludeSubdirectories = includeSubdirectories,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size
            };
            watcher.Created += (s, e) => Raise(OnCreated, new FileSystemEventArgsEx(WatcherChangeTypesEx.Created, e.FullPath, Directory.Exists(e.FullPath)));
            watcher.Deleted += (s, e) => Raise(OnDeleted, new FileSystemEventArgsEx(WatcherChangeTypesEx.Deleted, e.FullPath, false));
            watcher.Changed += (s, e) => Raise(OnChanged, new FileSystemEventArgsEx(WatcherChangeTypesEx.Changed, e.FullPath, Directory.Exists(e.FullPath)));
            watcher.Renamed += (s, e) => Raise(OnRenamed, new RenameEventArgsEx(e.FullPath, e.OldFullPath, Directory.Exists(e.FullPath)));
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>The watched folder.</summary>
        public string Path { get; private set; }

        public FileSystemEventHandlerEx OnCreated { get; set; }

        public FileSystemEventHandlerEx OnDeleted { get; set; }

        public FileSystemEventHandlerEx OnChanged { get; set; }

        public FileSystemEventHandlerEx OnRenamed { get; set; }

        public void Dispose()
        {
            watcher.EnableRaisingEvents = false;
            watcher.Dispose();
        }

        private void Raise(FileSystemEventHandlerEx handler, FileSystemEventArgsEx args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
