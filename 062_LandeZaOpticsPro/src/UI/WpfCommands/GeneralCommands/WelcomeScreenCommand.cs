/*
 * Opens the welcome screen over the static MainWindow.MainWin each time the command runs.
 */
using System.Windows;
using System.Windows.Input;

using LandeZa.OpticsPro.UI.Welcome;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PelveNex.Extensibility;
using PostSharp.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("WelcomeScreenCommand", typeof(BaseCommand))]
    public class WelcomeScreenCommand : GeneralCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomeScreenCommand"/> class.
        /// </summary>
        public WelcomeScreenCommand()
            : base()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Uses MainWindow.MainWin instead of Application.Current.MainWindow, so that static
            // reference has to be set before the command runs.
            WelcomeScreen.CallWelcomeScreen(MainWindow.MainWin, false);
        }
    }
}
