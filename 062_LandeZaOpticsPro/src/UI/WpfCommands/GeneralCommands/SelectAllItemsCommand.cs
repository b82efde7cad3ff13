/*
 * Routes select-all to the film strip of the application's main window. Both the enable check and
 * the execution are handed to its DopFilmStrip, and the base command receives the key A with the
 * Control modifier.
 */
using System.Windows;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("SelectAllItemsCommand",typeof(BaseCommand))]
    public class SelectAllItemsCommand : GeneralCommand
    {
        #region Constructor

        public SelectAllItemsCommand()
            : base(Key.A, ModifierKeys.Control)
        {
        }

        #endregion

        #region Protected Method(override)

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // The direct cast requires the application's main window to be a MainWindow; any other
            // window type makes the cast throw InvalidCastException.
            MainWindow window = (MainWindow)System.Windows.Application.Current.MainWindow;
            window.DopFilmStrip.SelectAllItemsCommandCanExecute(sender, e);
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {

            MainWindow window = (MainWindow)System.Windows.Application.Current.MainWindow;
            window.DopFilmStrip.SelectAllItemsCommandExecute(sender, e);
        }

        #endregion
    }
}
