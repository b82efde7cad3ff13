namespace LandeZa.OpticsPro
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;
    using PelveNex.Logger.Extension;

    /// <summary>
    /// The WPF program: shows the loader splash, runs the start (<see cref="AppStartup"/>) around
    /// the main window, and closes the services on exit.
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// The loader splash (a WPF resource of this assembly); the splash service closes it through
        /// <see cref="HideSplashScreen"/> once its own splash is up.
        /// </summary>
        private const string LoaderSplashResource = "Resources/SplashScreen.png";

        private AppStartup startup;
        private DpiAwareSplashScreen loaderSplash;
        private bool restartRequested;

        public App()
        {
            // The CLR is up: the start-up service reports the time from the process start to here.
            StartTime = DateTime.UtcNow;
        }

        /// <summary>
        /// When the application object was created (UTC).
        /// </summary>
        public DateTime StartTime { get; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            loaderSplash = new DpiAwareSplashScreen(LoaderSplashResource);
            loaderSplash.Show();

            startup = new AppStartup(e.Args);
            startup.Register();
            startup.Initialize();

            var mainWindow = new MainWindow();
            MainWindow = mainWindow;
            mainWindow.Show();

            startup.Started();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (startup != null && !startup.UnInitialize())
            {
                Log.Helper.OpticsPro().Warn("Some services could not be closed");
            }

            base.OnExit(e);

            if (restartRequested)
            {
                StartNewInstance();
            }
        }

        /// <summary>
        /// Closes the loader splash (once).
        /// </summary>
        public void HideSplashScreen()
        {
            var splash = loaderSplash;
            loaderSplash = null;
            if (splash != null)
            {
                splash.Close();
            }
        }

        /// <summary>
        /// Saves the settings and starts the program again. immediately: the services are not
        /// closed (the caller is one of them, e.g. the database service replacing the catalogue
        /// while starting) and this process ends at once; otherwise the program closes as usual
        /// and the new instance starts on exit.
        /// </summary>
        public void SaveSettingsAndRestart(bool immediately)
        {
            LandeZa.OpticsPro.Properties.Settings.Default.Save();

            if (immediately)
            {
                StartNewInstance();
                Environment.Exit(0);
            }

            restartRequested = true;
            Shutdown();
        }

        private static void StartNewInstance()
        {
            var executable = Assembly.GetEntryAssembly().Location;
            Log.Helper.OpticsPro().Info("Restarting {0}", executable);
            Process.Start(executable);
        }
    }
}
