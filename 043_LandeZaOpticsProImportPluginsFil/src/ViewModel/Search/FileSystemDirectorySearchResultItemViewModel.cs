using System;
using System.Windows.Media;

using LandeZa.OpticsPro.ImportPlugins.FileSystem.Search;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;

using PostSharp.Patterns.Contracts;

using Solvanex.Search.Interfaces;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel.Search
{
  /// <summary>
  /// A folder found by a search, shown by its name and path; selecting it opens the folder in the
  /// file system plug-in.
  /// </summary>
  internal abstract class FileSystemDirectorySearchResultItemViewModel<TResultItem> : ISearchResultItemViewModel
    where TResultItem : IFileSystemDirectorySearchResultItem
  {
    private readonly IImportPluginsManager importPluginsManager;

    private readonly IImportPlugin fileSystemImportPlugin;

    protected FileSystemDirectorySearchResultItemViewModel([NotNull] TResultItem resultItem, [NotNull] IImportPluginsManager importPluginsManager, [NotNull] IImportPlugin fileSystemImportPlugin)
    {
      ResultItem = resultItem;
      this.importPluginsManager = importPluginsManager;
      this.fileSystemImportPlugin = fileSystemImportPlugin;
    }

    public TResultItem ResultItem { get; private set; }

    public string Name
    {
      get { return ResultItem.Name; }
    }

    public string Description
    {
      get { return ResultItem.DisplayPath; }
    }

    public abstract ImageSource Icon { get; }

    public abstract string IconTooltip { get; }

    /// <summary>
    /// Shows the folder's images through the file system plug-in.
    /// </summary>
    public void Select()
    {
      importPluginsManager.SetList(fileSystemImportPlugin, fileSystemImportPlugin.BuildUri(ResultItem.Path));
    }

    public abstract bool CanSelect();

    /// <summary>
    /// Two results of one kind are equal when they name the same folder (<see cref="ISearchResultItem.Id" />).
    /// </summary>
    public virtual bool Equals(ISearchResultItemViewModel other)
    {
      var that = other as FileSystemDirectorySearchResultItemViewModel<TResultItem>;
      return that != null && that.GetType() == GetType() && string.Equals(ResultItem.Id, that.ResultItem.Id, StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as ISearchResultItemViewModel);
    }

    public override int GetHashCode()
    {
      return ResultItem.Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(ResultItem.Id);
    }
  }
}
