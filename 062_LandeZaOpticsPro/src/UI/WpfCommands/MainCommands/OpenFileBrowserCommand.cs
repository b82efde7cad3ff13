/*
 * Shift+F9 activates the FileBrowser navigation tab through the main window's plugin activation,
 * passing the enum value as an int. Ctrl+F9 is bound to the film strip toggle, so only the
 * modifier separates the two shortcuts.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("OpenFileBrowserCommand", typeof(BaseCommand))]
    public class OpenFileBrowserCommand : MainCommand
    {
        #region Contructor

        public OpenFileBrowserCommand() : base(Key.F9, ModifierKeys.Shift) { }
        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            MainWindow.MainWin.ActivatePlugin((int)ApplicationNavigationTab.FileBrowser);
        }
    }
}
