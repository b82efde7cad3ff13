/*
 * Shows the splash screen as a modal about box: each run builds a new window, switches its view
 * model into about-box mode, centres it over the application's main window and blocks in
 * ShowDialog until it closes.
 */
using LandeZa.OpticsPro.UI.Splash;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using SplashScreen = LandeZa.OpticsPro.UI.Splash.SplashScreen;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("AboutCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AboutCommand : GeneralCommand
    {
        public AboutCommand() { }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The cast assumes the DataContext is a SplashScreenViewModel, and the flag is set
            // before ShowDialog so it is already in place when the dialog appears.
            SplashScreen splashScreen = new SplashScreen();
            ((SplashScreenViewModel)splashScreen.DataContext).ShowAsAboutBox = true;
            // CenterOwner places the window relative to Owner, so Owner is assigned first.
            splashScreen.Owner = Application.Current.MainWindow;
            splashScreen.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            splashScreen.ShowDialog();
        }
    }
}
