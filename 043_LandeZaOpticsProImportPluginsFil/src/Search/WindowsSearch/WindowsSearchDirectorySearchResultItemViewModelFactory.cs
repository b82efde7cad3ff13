/*
 * Builds view models for search results, but only for WindowsSearchDirectorySearchResultItem; any
 * other result type gets null. The plugins manager and the plugin imported under the contract name
 * FileSystemPlugin are captured once at composition. Every view model this shared factory creates
 * receives those same two instances.
 */
using System.ComponentModel.Composition;

using Solvanex.Search.Interfaces;

using LandeZa.OpticsPro.ImportPlugins.FileSystem.Search;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;

using PelveNex.Extensibility;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  internal class WindowsSearchDirectorySearchResultItemViewModelFactory : ISearchResultItemViewModelFactory, ISharedModule
  {
    private readonly IImportPluginsManager pluginsManager;

    private readonly IImportPlugin fileSystemImportPlugin;

    [ImportingConstructor]
    public WindowsSearchDirectorySearchResultItemViewModelFactory([NotNull] IImportPluginsManager pluginsManager, [Import("FileSystemPlugin"), NotNull] IImportPlugin fileSystemImportPlugin)
    {
      this.pluginsManager = pluginsManager;
      this.fileSystemImportPlugin = fileSystemImportPlugin;
    }

    public ISearchResultItemViewModel Create(ISearchResultItem resultItem)
    {
      // Because of the as cast, a null input or a different item type yields null rather than an
      // exception.
      var searchResultItem = resultItem as WindowsSearchDirectorySearchResultItem;
      return searchResultItem == null ? null : new WindowsSearchDirectorySearchResultItemViewModel(searchResultItem, pluginsManager, fileSystemImportPlugin);
    }
  }
}
