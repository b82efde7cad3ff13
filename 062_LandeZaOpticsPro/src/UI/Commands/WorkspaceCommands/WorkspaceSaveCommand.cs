using System;
using System.ComponentModel.Composition;
using PostSharp.Patterns.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.WpfCommands.WorkspaceCommands;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PostSharp.Patterns.Contracts;
using System.Windows.Input;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.Commands.WorkspaceCommands
{
	/// <summary>
	/// Command allowing to save the current workspace.
	/// </summary>
	[ExportModuleType("WorkspaceSaveCommand", typeof(BaseCommand))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class WorkspaceSaveCommand : WorkspaceCommand
	{
		private readonly Lazy<IWorkspaceService> lazyWorkspaceService;

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkspaceSaveCommand" /> class.
		/// </summary>
		/// <param name="lazyWorkspaceService">The lazy workspace service.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="lazyWorkspaceService"/> is <see langword="null" />.
		/// </exception>
		[ImportingConstructor]
		public WorkspaceSaveCommand([NotNull] Lazy<IWorkspaceService> lazyWorkspaceService)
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
            // A null or empty name means the dialog gave no name, and nothing is saved.
            string workspaceName = this.lazyWorkspaceService.Value.ShowSaveWorkspaceDialog();

			if (!String.IsNullOrEmpty(workspaceName))
			{
				// The false argument is passed on as given; the returned workspace is then made
				// current.
				IWorkspace workspace = this.lazyWorkspaceService.Value.SaveWorkspace(workspaceName, false);

				// Activates the newly saved workspace so it becomes the current one.
				this.lazyWorkspaceService.Value.ChangeWorkspace(workspace);
			}
		}
	}
}
