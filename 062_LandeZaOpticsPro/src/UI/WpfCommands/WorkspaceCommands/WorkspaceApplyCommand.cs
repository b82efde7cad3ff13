/*
 * Switches to the workspace whose name arrives as the command parameter, fetching the workspace
 * service from the service locator on each execution.
 */
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.WorkspaceCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("WorkspaceApplyCommand", typeof(BaseCommand))]
    public class WorkspaceApplyCommand : WorkspaceCommand
    {
        #region ICommand

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var workspaceService = Services.Helper.ServiceLocator().GetModule<IWorkspaceService>();
            // A parameter that is not a string becomes null here and is passed on as null.
            workspaceService.ChangeWorkspace(e.Parameter as string);
        }

        #endregion
    }
}
