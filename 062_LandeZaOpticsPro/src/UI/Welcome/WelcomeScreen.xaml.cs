/*
 * Shows a modal welcome window and keeps its show-at-startup choice in the application settings.
 * CallWelcomeScreen is the entry point: with checkPref true it returns at once when that setting
 * is off, otherwise it creates the window owned by the caller's window and blocks in ShowDialog
 * until it closes. The two link handlers each resolve a named command from the service locator,
 * run it against the application's main window, then close the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using Solvanex.UI.Commands;
using System.Windows.Threading;

namespace LandeZa.OpticsPro.UI.Welcome
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Interaction logic for WelcomeScreen.xaml
    /// </summary>
    public partial class WelcomeScreen : Window, IDisposable
    {
        public static void CallWelcomeScreen(Window parent, bool checkPref)
        {
            if (checkPref && !LandeZa.OpticsPro.Properties.Settings.Default.WelcomeScreen_ShowAtStartup)
                return;

            using (var ws = new WelcomeScreen() { Owner = parent })
            {
                ws.ShowDialog();
            }
        }

        public WelcomeScreen()
        {
            InitializeComponent();
            // The resource format string gets the product's name and major version, read from the
            // product description module, as its first argument.
            m_tbWelcome.Text = string.Format(LandeZa.OpticsPro.Properties.Resources.WelcomeScreen_WindowTitleFmt, Services.Helper.ServiceLocator().GetModule<IDopProductDescription>().ProductNameAndMajorVersion);
        }

        public bool ShowAtStartup
        {
            get
            {
                return LandeZa.OpticsPro.Properties.Settings.Default.WelcomeScreen_ShowAtStartup;
            }
            set
            {
                // Writes and saves the settings only when the value actually changes, so assigning
                // the current value again saves nothing.
                if (LandeZa.OpticsPro.Properties.Settings.Default.WelcomeScreen_ShowAtStartup != value)
                {
                    LandeZa.OpticsPro.Properties.Settings.Default.WelcomeScreen_ShowAtStartup = value;
                    LandeZa.OpticsPro.Properties.Settings.Default.Save();
                }
            }
        }

        private void OnDiscoverClick(object sender, RoutedEventArgs e)
        {
            var cmd = (RoutedCommand)Services.Helper.ServiceLocator().GetModule<BaseCommand>("OnlinePresentationCommand");
            cmd.Execute(null, Application.Current.MainWindow);

            this.Close();
        }

        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            var cmd = (RoutedCommand)Services.Helper.ServiceLocator().GetModule<BaseCommand>("OnlineHelpCommand");
            cmd.Execute(null, Application.Current.MainWindow);

            this.Close();
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
