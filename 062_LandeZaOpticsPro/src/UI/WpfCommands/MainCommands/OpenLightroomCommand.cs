/*
 * Shift+F11 activates the Import navigation tab through MainWindow.MainWin's plugin activation,
 * with the enum value cast to int. This is the same tab the Shift+F10 command opens.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("OpenLightroomCommand", typeof(BaseCommand))]
    public class OpenLightroomCommand : MainCommand
    {
        #region Contructor

        public OpenLightroomCommand() : base(Key.F11, ModifierKeys.Shift) { }
        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            MainWindow.MainWin.ActivatePlugin((int)ApplicationNavigationTab.Import);
        }
    }
}
