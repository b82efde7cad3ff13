/*
 * Shift+F10 activates the Import navigation tab through MainWindow.MainWin's plugin activation,
 * passing the tab's enum value as an int. The class declares no can-execute logic of its own.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("OpenDBCommand", typeof(BaseCommand))]
    public class OpenDBCommand : MainCommand
    {
        #region Contructor

        public OpenDBCommand() : base(Key.F10, ModifierKeys.Shift) { }
        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            MainWindow.MainWin.ActivatePlugin((int)ApplicationNavigationTab.Import);
        }
    }
}
