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
    /// Command allowing to load another workspace.
    /// </summary>
    [ExportModuleType("WorkspaceApplyCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WorkspaceApplyCommand : WorkspaceCommand
    {
        private readonly System.Lazy<IWorkspaceService> lazyWorkspaceService;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceApplyCommand" /> class.
        /// </summary>
        /// <param name="lazyWorkspaceService">The lazy workspace service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="lazyWorkspaceService"/> is <see langword="null" />.
        /// </exception>
        [ImportingConstructor]
        public WorkspaceApplyCommand([NotNull] System.Lazy<IWorkspaceService> lazyWorkspaceService)
        {
            this.lazyWorkspaceService = lazyWorkspaceService;
        }

        /// <summary>
        /// Handles the routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be a WorkspaceMenuItemViewModel; any other type throws
            // InvalidCastException, and null throws NullReferenceException on the next line.
            WorkspaceMenuItemViewModel workspaceItem = (WorkspaceMenuItemViewModel)e.Parameter;

            // Value is first resolved here, on the first execution, not when MEF composes the
            // command.
            this.lazyWorkspaceService.Value.ChangeWorkspace(workspaceItem.Workspace);
        }
    }
}
