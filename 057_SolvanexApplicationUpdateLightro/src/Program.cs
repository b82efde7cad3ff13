/*
 * Entry point that sets the working directory to the executable's folder and registers assemblies
 * and types with the service registry. It then initializes the locator and lets the resolved event
 * hub process its events.
 */
using System.Reflection;
using System.IO;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Paths;
using LandeZa.OpticsPro.DopCommon.ProcessRunner;
using Solvanex.ApplicationUpdate.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using static PelveNex.Extensibility.ServiceLocatorInitializer;

namespace Solvanex.ApplicationUpdate.LightroomPlugin
{
 public class Program
 {

  public static void Main(string[] args)
  {
   Log.Helper.ApplicationUpdate().Debug("Launch {0}", Assembly.GetEntryAssembly().Location);

   // We forguess that we launch in root folder
   Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
   Registry.RegisterAssembly(typeof(Program).Assembly);
   // This relative path resolves against the current directory set just above, so that step must
   // come first.
   Registry.RegisterAssembly("Plug-ins/Export/LightroomExport.dll");
   Registry.RegisterType(typeof(ApplicationPaths));
   Registry.RegisterType(typeof(DopProductDescription));
   Registry.RegisterType(typeof(SynchronousProcessRunner));

   // Runs after all registrations so the registered parts are available to the locator.
   Initialize();

   Services.Helper.ServiceLocator().GetModule<IAppSetupEventHub>(null).HandleEvents();
  }
 }
}
