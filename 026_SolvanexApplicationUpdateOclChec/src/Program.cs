/*
 * Entry point that sets the working directory to this assembly's folder, registers this assembly
 * and the path, product-description and synchronous process-runner types with the service locator,
 * initializes it, then resolves the IAppSetupEventHub module and calls HandleEvents.
 */
using System.IO;
using System.Reflection;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.DopCommon.ProcessRunner;
using LandeZa.OpticsPro.Paths;
using PelveNex.Logger.Extension;
using PelveNex.Extensibility;
using Solvanex.ApplicationUpdate.Interfaces;

namespace Solvanex.ApplicationUpdate.OclCheck
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Log.Helper.ApplicationUpdate().Debug("Launch {0}", Assembly.GetEntryAssembly().Location);

            // A child process started with UseShellExecute false and no WorkingDirectory inherits
            // this directory, so relative arguments such as ocl64.cache resolve against the
            // assembly's folder.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location));

            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof (Program).Assembly);

            ServiceLocatorInitializer.Registry.RegisterType(typeof (ApplicationPaths));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (DopProductDescription));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (SynchronousProcessRunner));
            ServiceLocatorInitializer.Initialize();

            Services.Helper.ServiceLocator().GetModule<IAppSetupEventHub>(null).HandleEvents();
        }
    }
}
