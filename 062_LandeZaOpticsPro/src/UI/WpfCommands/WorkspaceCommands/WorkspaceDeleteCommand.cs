/*
 * Deletes the current workspace and, when DeleteWorkspace reports success, switches to the
 * workspace named "Standard". The command is enabled only while the current name belongs to a
 * non-system workspace.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.WorkspaceCommands
{
    [ExportModuleType("WorkspaceDeleteCommand", typeof(BaseCommand))]
    public class WorkspaceDeleteCommand : WorkspaceCommand
    {
        /// <summary>
        /// Resolved on first use, in CanExecute or Execute, rather than when MEF constructs the
        /// command.
        /// </summary>
        private readonly Lazy<IWorkspaceService> workspaceService;

        [ImportingConstructor]
        public WorkspaceDeleteCommand(Lazy<IWorkspaceService> workspaceService)
        {
            // A missing service fails at composition time instead of at the first execution.
            if (workspaceService == null)
            {
                throw new ArgumentNullException("workspaceService");
            }
            this.workspaceService = workspaceService;
        }

        #region ICommand

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var service = workspaceService.Value;
            if (service.DeleteWorkspace(service.CurrentName))
            {
                service.ChangeWorkspace("Standard");
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            var service = workspaceService.Value;
            // If the current name matches only a system workspace, or no available workspace at
            // all, the command is disabled.
            e.CanExecute = service.AvailableWorkspaces.Any(x => !x.IsSystem && x.Name == service.CurrentName);
        }

        #endregion
    }
}
