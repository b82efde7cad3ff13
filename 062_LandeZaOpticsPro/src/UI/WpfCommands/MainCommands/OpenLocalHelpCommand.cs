/*
 * Opens the local help file, whose path is built from the application's executable path and a
 * resource string; if that fails it falls back to the Windows Open With dialog, and it logs an
 * error if both launches fail.
 */
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using PelveNex;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using System.IO;
using System.Windows.Input;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("OpenLocalHelpCommand", typeof(BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class OpenLocalHelpCommand : MainCommand
  {
    private readonly string executablePath;

    [ImportingConstructor]
    public OpenLocalHelpCommand([NotNull] IApplicationPaths applicationPaths)
    {
      this.executablePath = applicationPaths.ExecutablePath;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      // Path.GetFullPath resolves any relative segments in the resource path, so the path that is
      // launched and logged is absolute.
      string shellArguments = Path.Combine(executablePath, Resources.MenuOpenHelpPath);
      shellArguments = Path.GetFullPath(shellArguments);
      // The second TryStart runs only when the first returns false, and it passes the path to
      // shell32's OpenAs_RunDLL through rundll32.
      if (SingletonProviderBase<ProcessHelper, ProcessHelper>.Instance.TryStart(shellArguments, null) || SingletonProviderBase<ProcessHelper, ProcessHelper>.Instance.TryStart("rundll32.exe", "shell32.dll, OpenAs_RunDLL " + shellArguments))
        return;
      Log.Helper.IO().Error("Unable to open help file {0}", new object[1]
      {
        shellArguments
      });
    }
  }
}
