/*
 * Holds one folder hit from Windows Search: its name, its display path and its real path. Id is
 * derived once in the constructor from the real path by PathHelper.NormalizePath.
 */
using PelveNex.Helpers;

using JetBrains.Annotations;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch
{
  internal class WindowsSearchDirectorySearchResultItem : IFileSystemDirectorySearchResultItem
  {
    public WindowsSearchDirectorySearchResultItem([Required] string name, [Required] string displayPath, [Required] string path)
    {
      this.Name = name;
      this.Path = path;
      this.DisplayPath = displayPath;
      // Path is assigned just above, so Id is built from the value that was passed in.
      this.Id = PathHelper.NormalizePath(Path);
    }

    public string Id { get; private set; }

    public string Name { get; private set; }

    public string DisplayPath { get; private set; }

    public string Path { get; private set; }
  }
}
