/*
 * Directory search result item that carries a display path alongside its path.
 */
using Solvanex.Search.Interfaces;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search
{
    public interface IFileSystemDirectorySearchResultItem : ISearchResultItem
    {
        string DisplayPath { get; }

        string Path { get; }
    }
}
