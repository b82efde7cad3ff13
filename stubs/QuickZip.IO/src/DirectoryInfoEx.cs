// Stand-in for QuickZip.IO's DirectoryInfoEx (not served by NuGet): a folder given by its path or,
// for the shell's virtual folders, by its "::{class id}" parse name, with the label the shell
// shows for it. Without the Windows shell, the virtual folders are the desktop (holding the user's
// folder, the computer, the network and the recycle bin, then the desktop's own folders), the
// computer (holding the drives), and the network and the recycle bin (empty); a drive's parent is
// the computer.
using System.Collections.Generic;
using System.Linq;
using ShellDll;

namespace System.IO
{
    /// <summary>
    /// Asked between two items of a listing; true stops the listing.
    /// </summary>
    public delegate bool CancelDelegate();

    public class DirectoryInfoEx : IDisposable
    {
        private const string MyComputerId = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
        private const string NetworkId = "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}";
        private const string RecycleBinId = "::{645FF040-5081-101B-9F08-00AA002F954E}";

        public static readonly DirectoryInfoEx NetworkDirectory = new DirectoryInfoEx(NetworkId);

        public static readonly DirectoryInfoEx RecycleBinDirectory = new DirectoryInfoEx(RecycleBinId);

        public DirectoryInfoEx(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                throw new ArgumentNullException("fullPath");
            }

            FullName = IsVirtual(fullPath) ? fullPath.ToUpperInvariant() : Path.GetFullPath(fullPath);
            refresh(null, null, null);
        }

        public string FullName { get; private set; }

        /// <summary>
        /// The folder's own name: the last part of its path, the whole path for a drive root, or
        /// the parse name of a virtual folder.
        /// </summary>
        public string Name
        {
            get
            {
                if (IsVirtual(FullName))
                {
                    return FullName;
                }

                var name = Path.GetFileName(FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                return string.IsNullOrEmpty(name) ? FullName : name;
            }
        }

        /// <summary>
        /// The shell's display name: the folder's name, the whole path for a drive root, or the
        /// name of a virtual folder.
        /// </summary>
        public string Label { get; protected set; }

        /// <summary>
        /// Whether the shell browses the item in place like a folder (libraries, links).
        /// </summary>
        public bool IsBrowsable { get; protected set; }

        /// <summary>
        /// The parent folder; null for the desktop.
        /// </summary>
        public DirectoryInfoEx Parent
        {
            get
            {
                if (FullName == IOTools.IID_Desktop)
                {
                    return null;
                }

                if (IsVirtual(FullName))
                {
                    return new DirectoryInfoEx(IOTools.IID_Desktop);
                }

                var parentPath = Path.GetDirectoryName(FullName);
                return string.IsNullOrEmpty(parentPath) ? new DirectoryInfoEx(MyComputerId) : new DirectoryInfoEx(parentPath);
            }
        }

        /// <summary>
        /// The shell's item id list of the folder; null without the Windows shell.
        /// </summary>
        public PIDL PIDL
        {
            get { return null; }
        }

        public virtual IEnumerable<DirectoryInfoEx> EnumerateDirectories(string searchPattern, SearchOption searchOption, CancelDelegate cancel)
        {
            foreach (var directory in ListDirectories(searchPattern, searchOption))
            {
                if (cancel != null && cancel())
                {
                    yield break;
                }

                yield return directory;
            }
        }

        /// <summary>
        /// Reads the folder's shell properties again; the label is the name the folder shows.
        /// </summary>
        protected virtual void refresh(IShellFolder2 parentShellFolder, PIDL relPIDL, PIDL fullPIDL)
        {
            switch (FullName)
            {
                case IOTools.IID_Desktop: Label = "Desktop"; break;
                case MyComputerId: Label = "Computer"; break;
                case NetworkId: Label = "Network"; break;
                case RecycleBinId: Label = "Recycle Bin"; break;
                default: Label = Name; break;
            }

            IsBrowsable = false;
        }

        public override bool Equals(object obj)
        {
            var other = obj as DirectoryInfoEx;
            return other != null && string.Equals(FullName, other.FullName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(FullName);
        }

        public override string ToString()
        {
            return FullName;
        }

        public void Dispose()
        {
        }

        private static bool IsVirtual(string path)
        {
            return path.StartsWith("::", StringComparison.Ordinal);
        }

        private IEnumerable<DirectoryInfoEx> ListDirectories(string searchPattern, SearchOption searchOption)
        {
            switch (FullName)
            {
                case IOTools.IID_Desktop:
                    var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    var children = new List<DirectoryInfoEx> { new DirectoryInfoEx(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)), new DirectoryInfoEx(MyComputerId), NetworkDirectory, RecycleBinDirectory };
                    if (Directory.Exists(desktop))
                    {
                        children.AddRange(Directory.EnumerateDirectories(desktop, searchPattern, searchOption).Select(path => new DirectoryInfoEx(path)));
                    }
                    return children;
                case MyComputerId:
                    return DriveInfo.GetDrives()
                        .Where(drive => drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.Network || drive.DriveType == DriveType.CDRom)
                        .Select(drive => new DirectoryInfoEx(drive.RootDirectory.FullName))
                        .ToList();
                case NetworkId:
                case RecycleBinId:
                    return Enumerable.Empty<DirectoryInfoEx>();
                default:
                    return Directory.EnumerateDirectories(FullName, searchPattern, searchOption).Select(path => new DirectoryInfoEx(path));
            }
        }
    }
}
