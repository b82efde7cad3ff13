/*
 * Asks for a name through the workspace service's save dialog, saves a workspace under that name
 * and then switches to it. The service is fetched from the service locator on each execution.
 */
using System;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.WorkspaceCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("WorkspaceSaveCommand", typeof(BaseCommand))]
    public class WorkspaceSaveCommand : WorkspaceCommand
    {
        #region ICommand

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IWorkspaceService service = Services.Helper.ServiceLocator().GetModule<IWorkspaceService>();
            string name = service.ShowSaveWorkspaceDialog();
            // A null or empty name skips both steps. Saving comes first, so ChangeWorkspace is
            // called with a name that has just been saved.
            if (!String.IsNullOrEmpty(name))
            {
                service.SaveWorkspace(name);
                service.ChangeWorkspace(name);
            }
        }

        #endregion
    }
}
