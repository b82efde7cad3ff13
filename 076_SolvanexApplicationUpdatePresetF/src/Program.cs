/*
 * Entry point of the preset update step. Main makes the executable's folder the current directory.
 * It then registers this assembly, two assemblies loaded by path from that folder, and a fixed set
 * of service types with the service locator. Only after that does it initialize the locator and
 * ask the IAppSetupEventHub module to handle its events. Any failure is logged at debug level, and
 * Main returns normally.
 */
using System;
using System.Diagnostics;
using System.IO;
using Solvanex.ApplicationUpdate.Interfaces;
using LandeZa.OpticsPro.DopCommon.Helpers;
using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.DopCommon.ProcessRunner;
using LandeZa.OpticsPro.Modules;
using LandeZa.OpticsPro.Paths;
using LandeZa.OpticsPro.Services;
using LandeZa.OpticsPro.Statistic;

namespace Solvanex.ApplicationUpdate.PresetFoldersUpdate
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // The first command-line element is the path of the running program; the later lookups
            // rely on its folder.
            var path = Environment.GetCommandLineArgs()[0];
            Log.Helper.ApplicationUpdate().Debug("Launch {0}", path);
            // Relative paths then resolve against the program's folder rather than the folder it
            // was started from.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(path));

            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(Program).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(Path.Combine(Path.GetDirectoryName(path), "Dop.Analytics.dll"));
            ServiceLocatorInitializer.Registry.RegisterAssembly(Path.Combine(Path.GetDirectoryName(path), "DopActivation.dll"));

            ServiceLocatorInitializer.Registry.RegisterType(typeof(ProcessHelper));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(ApplicationPaths));

            ServiceLocatorInitializer.Registry.RegisterType(typeof(DopProductDescription));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(SynchronousProcessRunner));

            ServiceLocatorInitializer.Registry.RegisterType(typeof(AppStartupService));

            ServiceLocatorInitializer.Registry.RegisterType(typeof(DataCollectionSettings));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(AssembliesValidatorModule));            
            ServiceLocatorInitializer.Registry.RegisterType(typeof(UserIdModule));            

            try
            {
                // Initialize runs only after all registrations, so every type listed above is
                // available when the event hub is resolved.
                ServiceLocatorInitializer.Initialize();
                Services.Helper.ServiceLocator().GetModule<IAppSetupEventHub>().HandleEvents();
            }
            catch (Exception e)
            {
                Log.Helper.ApplicationUpdate().Debug(e);
            }
        }
    }
}
