/*
 * Registers this program's types and the analytics assembly with the service locator, initializes
 * it, and lets the setup event hub handle its events. It then fetches the administrator and
 * uninstall-registry modules. If the process has the administrator role, it grants full control on
 * the uninstall registry key. All registrations must come before Initialize, and every GetModule
 * call comes after it. In this program, RegistryUpdateHandler derives from AppSetupEventHub, and
 * when it lacks registry rights it leaves an update file in place of the key change.
 */
using System;
using System.IO;
using Microsoft.Win32;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.DopCommon.ProcessRunner;
using LandeZa.OpticsPro.Modules;
using LandeZa.OpticsPro.Paths;
using LandeZa.OpticsPro.Services;
using LandeZa.OpticsPro.Statistic;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using Solvanex.ApplicationUpdate.Interfaces;
using ProcessHelper = LandeZa.OpticsPro.DopCommon.Helpers.ProcessHelper;

namespace Solvanex.ApplicationUpdate.RegistryUpdate
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // The first command-line argument is the program's own path. Its directory becomes the
            // working directory and is where Dop.Analytics.dll is loaded from.
            var exePath = Environment.GetCommandLineArgs()[0];
            Log.Helper.ApplicationUpdate().Debug("Launch {0}", exePath);
            Directory.SetCurrentDirectory(Path.GetDirectoryName(exePath));
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof (Program).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(Path.Combine(Path.GetDirectoryName(exePath), "Dop.Analytics.dll"));

            ServiceLocatorInitializer.Registry.RegisterType(typeof (ProcessHelper));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (ApplicationPaths));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (DopProductDescription));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (SynchronousProcessRunner));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (AppStartupService));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (DataCollectionSettings));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (AssembliesValidatorModule));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (UserIdModule));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (AdministratorHandler));
            ServiceLocatorInitializer.Registry.RegisterType(typeof (DopUninstallRegistryHandler));

            // Resolution below only sees what was registered above, so any new type must be added
            // before this call.
            ServiceLocatorInitializer.Initialize();

            PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IAppSetupEventHub>().HandleEvents();

            var administratorHandler = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IAdministratorHandler>();
            var dopUninstallRegistryHandler = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IDopUninstallRegistryHandler>();
            // Without the administrator role, the key's permissions are left unchanged and the
            // program simply ends.
            if (administratorHandler.HasAdministratorRole())
            {
                // The using block disposes the key handle once its permissions have been set.
                using (var dopRegistryKey = dopUninstallRegistryHandler.GetDopUninstallRegistryKey())
                {
                    administratorHandler.SetFullControlPermissions(dopRegistryKey);
                }
            }
        }
    }
}
