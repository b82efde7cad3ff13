/*
 * Opens the online help address held in the resources through ProcessHelper.TryStart whenever the
 * command runs, and adds no can-execute logic of its own.
 */
using System.Windows.Input;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.DopCommon;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("OnlineHelpCommand", typeof(BaseCommand))]
    public class OnlineHelpCommand : GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            ProcessHelper.TryStart(Resources.MenuOnlineHelpURL);
        }
    }
}
