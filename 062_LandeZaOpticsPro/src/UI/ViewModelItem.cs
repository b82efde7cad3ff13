using LandeZa.OpticsPro.Services;
using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// One menu item of the workspace popup menus.
    /// </summary>
    public class ViewModelItem
    {
        /// <summary>
        /// Gets the workspace that the item represents.
        /// </summary>
        private readonly Workspace.Workspace workspace;
        /// <summary>
        /// Gets the workspace service, which stores and restore the workspaces.
        /// </summary>
        private readonly WorkspaceService workspaceService;

        /// <summary>
        /// Creates a new instance of the class ViewModelItem.
        /// </summary>
        /// <param name="workspace">DisplayName and Name property will be copied from this</param>
        public ViewModelItem(Workspace.Workspace workspace)
        {
            this.workspace = workspace;
            // Each item resolves the workspace service when it is created.
            workspaceService = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<WorkspaceService>();
        }

        /// <summary>
        /// Gets the displayed name of the workspace.
        /// </summary>
        public string DisplayName
        {
            get { return workspace.DisplayName; }
        }

        /// <summary>
        /// Gets a value indicating whether the workspace represented by the item is active.
        /// You set a button of the toolbar with this property.
        /// </summary>
        public bool IsChecked
        {
            // Matching is done on display name, so every workspace sharing the current display
            // name shows as checked.
            get { return workspaceService.CurrentWorkspaceDisplayName == workspace.DisplayName; }
        }

        /// <summary>
        /// Gets the name of the workspace.
        /// </summary>
        public string Name
        {
            get { return workspace.Name; }
        }

        /// <summary>
        /// Gets the item as the workspace apply command takes it for its parameter.
        /// </summary>
        public WorkspaceMenuItemViewModel WorkspaceMenuItem
        {
            get { return new WorkspaceMenuItemViewModel(workspace, IsChecked); }
        }
    }
}
