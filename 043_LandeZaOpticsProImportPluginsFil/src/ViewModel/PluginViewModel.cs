/*
 * Top-level view model of the file-system plugin. It builds the directory tree over a RootModel
 * made from the application paths and the product description. TrackSelection reads and writes the
 * plugins manager directly, so that value is held by the manager and not here.
 */
using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;

using PelveNex.Helpers;
using PelveNex.ViewModel;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel
{
  internal class PluginViewModel : ViewModelBase
  {
    private readonly IImportPluginsManager pluginManager;

    public PluginViewModel([NotNull] IImportPluginsManager pluginManager, [NotNull] IApplicationPaths applicationPaths, [NotNull] IDopProductDescription dopProductDescription)
    {
      this.pluginManager = pluginManager;
      // The tree gets the shared DispatcherHelper instance rather than one passed in by the
      // caller.
      this.TreeViewModel = new DirectoryTreeViewModel(new RootModel(applicationPaths, dopProductDescription), DispatcherHelper.Instance);
    }

    public DirectoryTreeViewModel TreeViewModel { get; private set; }

    public bool TrackSelection
    {
      get
      {
        return pluginManager.TrackSelection;
      }

      set
      {
        pluginManager.TrackSelection = value;
      }
    }
  }
}
