using LandeZa.OpticsPro.ImportPlugins.FileSystem.CustomDirectoryInfoEx;
using LandeZa.OpticsPro.Interfaces;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel
{
  /// <summary>
  /// The tree's root: the desktop, with Favorites, the sample images and Libraries among its
  /// children.
  /// </summary>
  internal class RootModel : DirectoryModel
  {
    public RootModel([NotNull] IApplicationPaths applicationPaths, [NotNull] IDopProductDescription dopProductDescription)
      : base(new DesktopDirectoryInfoEx(applicationPaths, dopProductDescription), null)
    {
    }
  }
}
