// Stand-in for QuickZip.IO's DirectoryInfoEx (not served by NuGet): a folder given by its path,
// with the label the shell shows for it.
namespace System.IO
{
    public class DirectoryInfoEx : IDisposable
    {
        public DirectoryInfoEx(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                throw new ArgumentNullException("fullPath");
            }

            FullName = Path.GetFullPath(fullPath);
        }

        public string FullName { get; private set; }

        /// <summary>
        /// The shell's display name: the folder's name, or the whole path for a drive root.
        /// </summary>
        public string Label
        {
            get
            {
                var name = Path.GetFileName(FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                return string.IsNullOrEmpty(name) ? FullName : name;
            }
        }

        public void Dispose()
        {
        }
    }
}
