/*
 * Ctrl+F4 selects the Customize tab in the main window.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("ViewTabSelectCommand", typeof(BaseCommand))]
    public class ViewTabSelectCommand : MainCommand
    {
        #region Contructor

        public ViewTabSelectCommand() : base(Key.F4, ModifierKeys.Control) { }
        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            MainWindow.MainWin.SelectTab(ApplicationNavigationTab.Customize);
        }
        
        /// <summary>
        /// Reports the command as executable in every state, whatever the selection or current tab,
        /// and leaves Handled unset.
        /// </summary>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
