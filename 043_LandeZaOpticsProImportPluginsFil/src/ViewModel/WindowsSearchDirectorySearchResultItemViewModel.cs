/*
 * Specializes the base directory result view model for Windows Search hits by supplying no icon
 * and no icon tooltip and by allowing selection. All other behavior comes from the base class,
 * which receives the result item, plugins manager and plugin unchanged.
 */
using Solvanex.Analytics.Attributes;

using LandeZa.OpticsPro.ImportPlugins.FileSystem.Search;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel.Search;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel
{
  [AnalyticsObject]
  internal class WindowsSearchDirectorySearchResultItemViewModel : FileSystemDirectorySearchResultItemViewModel<IFileSystemDirectorySearchResultItem>
  {
    internal WindowsSearchDirectorySearchResultItemViewModel(IFileSystemDirectorySearchResultItem resultItem, IImportPluginsManager importPluginsManager, IImportPlugin fileSystemImportPlugin)
      : base(resultItem, importPluginsManager, fileSystemImportPlugin)
    {
    }

    public override System.Windows.Media.ImageSource Icon
    {
      get
      {
        return null;
      }
    }

    public override string IconTooltip
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Selection is allowed for every Windows Search result, whatever its path.
    /// </summary>
    public override bool CanSelect()
    {
      return true;
    }
  }
}
