/*
 * Starts the settings-update process: it moves the working directory to the executable's folder,
 * registers types with the service locator, initializes it, and then hands control to the
 * IAppSetupEventHub module's HandleEvents.
 */
using PelveNex.Extensibility;
using Solvanex.ApplicationUpdate.Interfaces;
using System;
using System.IO;
using PelveNex.Logger.Extension;
using LandeZa.OpticsPro.Paths;
using LandeZa.OpticsPro;

namespace Solvanex.ApplicationUpdate.Settings
{
    public class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                // Element 0 of GetCommandLineArgs is the executable's path, so this is a path, not
                // a pattern.
                var filePattern = Environment.GetCommandLineArgs()[0];
                Log.Helper.ApplicationUpdate().Debug("Launch {0}", filePattern);
                // Relative paths used later then resolve against the executable's folder rather
                // than the caller's directory.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(filePattern));

                // necessary for ServiceLocator
                // 1) register assembly where our types are located
                ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(Program).Assembly);
                // 2) Necessary for our launcher
                ServiceLocatorInitializer.Registry.RegisterType(typeof(ApplicationPaths));
                ServiceLocatorInitializer.Registry.RegisterType(typeof(DopProductDescription));

                // Initialize Service Locator
                ServiceLocatorInitializer.Initialize();

                // Get the 'IAppSetupEventHub' instance and call 'HandleEvents' method
                Services.Helper.ServiceLocator().GetModule<IAppSetupEventHub>(null).HandleEvents();
            }
            catch (Exception exc)
            {
                // Errors are only logged, so Main returns normally and the exit code does not
                // report the failure.
                Log.Helper.ApplicationUpdate().Error(exc);
            }
        }
    }
}
