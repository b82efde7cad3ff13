/*
 * Runs the startup splash screen on its own STA thread with its own dispatcher and forwards
 * progress updates to it. InitService hooks application start to activate the main window and stop
 * the splash, and starts the splash if enabled. It then hides the loader's splash, which happens
 * only after the new one is shown, because StartSplashScreen blocks until then. Progress calls are
 * marshalled asynchronously and dropped while no splash exists.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using PostSharp.Patterns.Contracts;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;

namespace LandeZa.OpticsPro.UI.Splash
{
    using Services = PelveNex.Extensibility.Services;
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceInitOrder(2)]
    internal class SplashScreenService : ISplashScreenService, IService
    {
        private readonly IMainWindowService mainWindowService;

        private Thread splashThread;
        
        private SplashScreen splashScreen;

        /// <summary>
        /// The first read of Enabled sets enabledUsed, after which the setter throws. InitService
        /// reads it, so Enabled must be set before InitService runs.
        /// </summary>
        private bool enabled;
        private bool enabledUsed;

        [ImportingConstructor]
        public SplashScreenService([NotNull] IMainWindowService mainWindowService)
        {
            this.mainWindowService = mainWindowService;
            Enabled = true;
        }

        public IntPtr SplashScreenWindowHandle { get; private set; }

        public bool Enabled
        {
            get
            {
                enabledUsed = true;
                return enabled;
            }

            set
            {
                if (enabledUsed)
                {
                    throw new Exception("Value can't be changed once used");
                }

                enabled = value; 
            }
        }

        /// <summary>
        /// Set the maximum of the progression bar.
        /// </summary>
        /// <param name="maximum">The maximum of the progression bar.</param>
        public void SetMaximum(uint maximum)
        {
            // splashScreen is assigned on the splash thread and stays null when the splash is
            // disabled or not yet started, so the call is then ignored.
            if (splashScreen == null)
            {
                return;
            }

            splashScreen.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Runs on the splash thread via BeginInvoke. A new maximum also resets current
                    // progress to 0, while UpdateProgression adds to the current value.
                    SplashScreenViewModel viewModel = (SplashScreenViewModel)splashScreen.DataContext;
                    viewModel.ProgressionMaximum = maximum;
                    viewModel.ProgressionCurrent = 0;
                }));
        }

        /// <summary>
        /// Update the progression of the progression bar.
        /// </summary>
        /// <param name="value">The value added to the current one.</param>
        public void UpdateProgression(uint value = 1)
        {
            if (splashScreen == null)
            {
                return;
            }

            splashScreen.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SplashScreenViewModel viewModel = (SplashScreenViewModel)splashScreen.DataContext;
                    viewModel.ProgressionCurrent += value;
                }));
        }

        public void InitService()
        {
            IAppStartupService appStartupService = Services.Helper.ServiceLocator().GetModule<IAppStartupService>();
            // Subscribed whether or not the splash is enabled. When no splash was created,
            // StopSplashScreen does nothing because splashScreen is null.
            appStartupService.ApplicationStarted += new Action(() =>
                {
                    mainWindowService.ActivateMainWindow();
                    StopSplashScreen();
                });

            if (Enabled)
            {
                StartSplashScreen();
            }

            // Close the Loader/Application splash screen
            var application = System.Windows.Application.Current as App;
            application?.HideSplashScreen();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // Close the splash screen when the application is closing
            if (Enabled)
            {
                StopSplashScreen();
            }
        }

        private void StartSplashScreen()
        {
            ManualResetEventSlim startSplashEvent = new ManualResetEventSlim(false);

            // The thread shows the window, signals, then pumps messages in Dispatcher.Run until
            // StopSplashScreen calls InvokeShutdown on that dispatcher.
            splashThread = new Thread(() =>
            {
                ShowSplashScreen();
                startSplashEvent.Set();
                Dispatcher.Run();
            });
            splashThread.SetApartmentState(ApartmentState.STA);
            // As a background thread it does not keep the process alive. Copying both cultures
            // makes culture-dependent code on it match the caller.
            splashThread.IsBackground = true;
            splashThread.Name = "Splash Screen";
            splashThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            splashThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            splashThread.Start();

            // Wait for the splash screen to have shown; to have a smooth hand over between the loader
            // and the splash screen.
            startSplashEvent.Wait();
        }

        private void ShowSplashScreen()
        {
            splashScreen = new SplashScreen();
            IntPtr owner = PelveNex.Interop.User32.FindWindow("SplashScreen", null);
            splashScreen.ShowWithoutFocusCenteredOnOwner(owner);
            // Set before startSplashEvent is signalled, so both this handle and splashScreen are
            // visible to the caller once StartSplashScreen returns.
            SplashScreenWindowHandle = splashScreen.Handle;
        }

        private void StopSplashScreen()
        {
            // Ends Dispatcher.Run so the splash thread can finish.
            splashScreen?.Dispatcher.InvokeShutdown();
        }
    }

    internal static class SplashScreenServiceExtension
    {
        /// <summary>
        /// The helper argument is not used. The service is fetched from the locator and cast to
        /// this concrete type.
        /// </summary>
        internal static SplashScreenService SplashScreen(this Services helper)
        {
            return (SplashScreenService)Services.Helper.ServiceLocator().GetService<ISplashScreenService>();
        }
    }
}
