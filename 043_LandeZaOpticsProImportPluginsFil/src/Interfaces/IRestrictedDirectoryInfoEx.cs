/*
 * Contract reporting whether an item allows renaming, creating folders and browsing files.
 */
namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces
{
    public interface IRestrictedDirectoryInfoEx
    {
        bool CanRename { get; }

        bool CanCreateFolder { get; }

        bool CanBrowseFiles { get; }
    }
}
