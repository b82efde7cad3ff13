using System.ComponentModel.Composition;
using PostSharp.Patterns.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.WpfCommands.WorkspaceCommands;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PostSharp.Patterns.Contracts;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.Commands.WorkspaceCommands
{
    /// <summary>
    /// Command allowing to delete the current workspace.
    /// </summary>
    [ExportModuleType("WorkspaceDeleteCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WorkspaceDeleteCommand : WorkspaceCommand
    {
        private readonly System.Lazy<IWorkspaceService> workspaceService;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceDeleteCommand"/> class.
        /// </summary>
        /// <param name="workspaceService">The workspace service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="workspaceService"/> is <see langword="null" />.
        /// </exception>
        [ImportingConstructor]
        public WorkspaceDeleteCommand([NotNull] System.Lazy<IWorkspaceService> workspaceService)
        {
            this.workspaceService = workspaceService;
        }
        
        /// <summary>
        /// Handles the routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IWorkspaceService workspaceService = this.workspaceService.Value;

            // The fallback to the default workspace runs only when the deletion reports success;
            // otherwise the current workspace stays active.
            if (workspaceService.DeleteWorkspace(workspaceService.CurrentName))
            {
                // Switches away from the deleted workspace so the current name no longer refers to
                // it.
                workspaceService.ChangeWorkspace(workspaceService.DefaultWorkspace);
            }
        }
        
        /// <summary>
        /// Handles the <seealso cref="BaseCommand.CanExecute" /> routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // System workspaces cannot be deleted, so the command is disabled while one is
            // current.
            e.CanExecute = !workspaceService.Value.CurrentWorkspaceIsSystem;
        }
    }
}
