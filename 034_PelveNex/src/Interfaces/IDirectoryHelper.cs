using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.Interfaces
{
    /// <summary>
    /// Folder operations (see PelveNex.Helpers.DirectoryHelper). The Try methods report failure
    /// through their result instead of throwing.
    /// </summary>
    [ExportModuleType]
    public interface IDirectoryHelper : ISharedModule
    {
        bool Exists(string path);

        bool TryExists(string path);

        bool TryCreateDirectory(string path);

        bool TryDeleteDirectory(string path, bool recursive);

        void CopyRecursively(string sourcePath, string destinationPath);
    }
}
