/*
 * Opens the presentation address from the resources through ProcessHelper.TryStart when the
 * command runs, and leaves CanExecute handling to the base command.
 */
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using System.Windows.Input;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("OnlinePresentationCommand", typeof(BaseCommand))]
    public class OnlinePresentationCommand : GeneralCommand
    {
        #region GeneralCommand implementation

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            ProcessHelper.TryStart(Resources.Presentation_Url, null);
        }
        #endregion
    }
}
