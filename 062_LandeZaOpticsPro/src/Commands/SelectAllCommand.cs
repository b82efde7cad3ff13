/*
 * Passes Ctrl+A to the base command and selects every item in the main window's film strip.
 * Whether the command is enabled is decided by the film strip itself.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Model;
using System.Windows;
using System.Windows.Input;

namespace LandeZa.OpticsPro.Commands
{
    [Lazy, Shared]
    [ExportModuleType("SelectAllCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    public class SelectAllCommand : GeneralCommand
    {
        [ImportingConstructor]
        public SelectAllCommand()
            : base(Key.A, ModifierKeys.Control)
        {
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // The answer is computed again on each routed CanExecute query, so it follows the film
            // strip's current state. The cast throws if the application's main window is not a
            // MainWindow.
            e.CanExecute = ((MainWindow)Application.Current.MainWindow).DopFilmStrip.SelectAllItemsCommandCanExecute();
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).DopFilmStrip.SelectAllItemsCommandExecute();
        }
    }
}
