using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GartaRix.Tests")]

namespace LandeZa.OpticsPro
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using LandeZa.OpticsPro.DopCommon;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.CommandLine;
    using LandeZa.OpticsPro.Services;
    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;
    using ProcessHelper = LandeZa.OpticsPro.DopCommon.Helpers.ProcessHelper;

    /// <summary>
    /// The program's start apart from its window: it reads the command line, registers the
    /// program's assemblies and plug-in folders, starts the services in their init order, hands the
    /// command line to the launcher that takes it once the program has started, and closes the
    /// services on exit. <see cref="App"/> runs these steps around the main window; this class
    /// holds no WPF type, so the steps also run where no window can open.
    /// </summary>
    public class AppStartup
    {
        /// <summary>
        /// The parts the program loads by file from its own folder (the services, modules and
        /// commands they export; the catalogue, settings and sidecar upgraders V6 to V11 included).
        /// A file that is missing is logged and left out.
        /// </summary>
        internal static readonly string[] PartAssemblies =
        {
            "Dop.CrashHandler.dll",
            "DopActivation.dll",
            "Dop.Analytics.dll",
            "LandeZa.OpticsPro.DopCommon.dll",
            "LandeZa.OpticsPro.DataModels.dll",
            "LandeZa.OpticsPro.Interfaces.dll",
            "LandeZa.OpticsPro.DopCompatibility.Common.dll",
            "LandeZa.OpticsPro.DopCompatibility.V6.dll",
            "LandeZa.OpticsPro.DopCompatibility.V7.dll",
            "LandeZa.OpticsPro.DopCompatibility.V8.dll",
            "LandeZa.OpticsPro.DopCompatibility.V9.dll",
            "LandeZa.OpticsPro.DopCompatibility.V10.dll",
            "LandeZa.OpticsPro.DopCompatibility.V11.dll",
            "Solvanex.CafManagement.dll",
            "PelveNex.dll",
            "PelveNex.Profiles.dll",
            "PelveNex.CorrectionEngine.dll",
            "PelveNex.CorrectionEngine.Settings.dll",
            "LandeZa.OpticsPro.CorrectionEngine.dll",
            "DopCorrectionEngine.Settings.dll",
            "Solvanex.Correction.Common.dll",
            "Dop.Correction.ICC.dll",
            "Dop.Correction.WhiteBalance.dll",
            "Solvanex.Preview.Interfaces.dll",
            "Solvanex.Preview.dll",
            "Dop.Preview.Viewer.dll",
            "Dop.Processing.dll",
            "Dop.Export.Interfaces.dll",
            "Dop.Export.Common.dll",
            "Solvanex.Export.dll",
            "LandeZa.OpticsPro.Export.dll",
            "LandeZa.OpticsPro.PluginBase.dll",
            "Solvanex.Search.dll",
            "PelveNex.UI.dll",
            "Dop.UI.dll",
            "Dop.ApplicationUpdate.dll",
        };

        /// <summary>
        /// Plug-in folders under the program's folder, every assembly of which is registered: the
        /// import plug-ins, the export plug-ins (the Lightroom export and its installer look in
        /// Plug-ins/Export) and the correction palettes.
        /// </summary>
        internal static readonly string[] PlugInFolders =
        {
            "Plug-ins/Import",
            "Plug-ins/Export",
            "Plug-ins/Palettes",
        };

        private readonly IServiceLocatorInitializerRegistry registry;
        private readonly string executableFolder;

        public AppStartup(IEnumerable<string> arguments)
            : this(arguments, Path.GetDirectoryName(typeof(AppStartup).Assembly.Location), ServiceLocatorInitializer.Registry)
        {
        }

        internal AppStartup(IEnumerable<string> arguments, string executableFolder, IServiceLocatorInitializerRegistry registry)
        {
            if (registry == null) throw new ArgumentNullException("registry");

            this.registry = registry;
            this.executableFolder = executableFolder;
            this.Options = ParseCommandLine(arguments);
        }

        /// <summary>
        /// The command line (files, -f file list, -m mode, -a calling application); null when it
        /// can't be read, and the program then starts without it.
        /// </summary>
        public ICommandLineLauncherOptions Options { get; }

        internal static ICommandLineLauncherOptions ParseCommandLine(IEnumerable<string> arguments)
        {
            try
            {
                return new CommandLineLauncherOptions(arguments, ProcessHelper.Instance, null);
            }
            catch (Exception e)
            {
                // Files given both in a -f list and one by one, or an option without its value.
                Log.Helper.OpticsPro().Error(e, "Command line ignored: {0}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Registers the program's own assembly, the parts it loads by file and the plug-in folders
        /// that exist; all of it must be registered before <see cref="Initialize"/>.
        /// </summary>
        public void Register()
        {
            registry.RegisterAssembly(typeof(AppStartup).Assembly);

            foreach (var partAssembly in PartAssemblies)
            {
                var path = Path.Combine(executableFolder, partAssembly);
                if (File.Exists(path))
                {
                    registry.RegisterAssembly(path);
                }
                else
                {
                    Log.Helper.OpticsPro().Warn("Part assembly not found: {0}", path);
                }
            }

            foreach (var plugInFolder in PlugInFolders)
            {
                var path = Path.Combine(executableFolder, plugInFolder);
                if (Directory.Exists(path))
                {
                    registry.RegisterFolder(path, "*.dll");
                }
            }
        }

        /// <summary>
        /// Builds the service locator and starts every service in its init order (crash handling,
        /// splash, activation, open-with, single instance, analytics, upgrader, database, engine,
        /// preview, processing, export, presets, ...).
        /// </summary>
        public void Initialize()
        {
            ServiceLocatorInitializer.Initialize();
        }

        /// <summary>
        /// Called once the main window is shown: the start-up service tells its listeners the
        /// program has started, then the first command-line launcher that takes the options (e.g.
        /// the Lightroom mode) runs; returns that launcher, or null.
        /// </summary>
        public ICommandLineLauncher Started()
        {
            var appStartupService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IAppStartupService>() as AppStartupService;
            if (appStartupService != null)
            {
                appStartupService.OnApplicationStarted();
            }

            if (Options == null)
            {
                return null;
            }

            var launcher = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<ICommandLineLauncher>(null).FirstOrDefault(l => l.CanLaunch(Options));
            if (launcher != null)
            {
                Log.Helper.OpticsPro().Info("Started by the command line: {0}", launcher.GetStartupMethodAnalytics(Options));
                launcher.Launch(Options);
            }
            return launcher;
        }

        /// <summary>
        /// Closes the services; false when one of them refuses to close (all keep running).
        /// </summary>
        public bool UnInitialize()
        {
            return ServiceLocatorInitializer.UnInitialize();
        }

        /// <summary>
        /// Entry point: the WPF program (<see cref="App"/>). Where WPF is missing (Mono on Linux)
        /// no window can open: the program says so and ends with exit code 1.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (!IsWpfAvailable())
            {
                Console.Error.WriteLine("GartaRix is a WPF program: WPF (PresentationFramework) is not available here, so its window can't open.");
                return 1;
            }

            return RunApplication();
        }

        /// <summary>
        /// Kept apart from Main so that the WPF types are only loaded once WPF is known to be there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int RunApplication()
        {
            var app = new App();
            app.InitializeComponent();
            return app.Run();
        }

        private static bool IsWpfAvailable()
        {
            try
            {
                Assembly.Load("PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
