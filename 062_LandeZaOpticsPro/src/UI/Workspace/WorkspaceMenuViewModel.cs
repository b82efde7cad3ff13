using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// The workspace menu of the main menu: one item per available workspace (the current one
    /// checked) and the apply/save/delete commands of the workspace service. The items are rebuilt
    /// whenever a workspace is changed, saved or deleted.
    /// </summary>
    public class WorkspaceMenuViewModel : ViewModelBase
    {
        private readonly IWorkspaceService workspaceService;

        public WorkspaceMenuViewModel(IWorkspaceService workspaceService)
        {
            this.workspaceService = workspaceService;
            Items = new ObservableCollection<WorkspaceMenuItemViewModel>();
            workspaceService.WorkspaceChanged += WorkspacesChanged;
            workspaceService.WorkspaceSaved += WorkspacesChanged;
            workspaceService.WorkspaceDeleted += WorkspacesChanged;
            Refresh();
        }

        public ObservableCollection<WorkspaceMenuItemViewModel> Items { get; private set; }

        /// <summary>
        /// Applies the workspace of the <see cref="WorkspaceMenuItemViewModel"/> given as parameter.
        /// </summary>
        public ICommand ApplyWorkspaceCommand
        {
            get { return workspaceService.ApplyWorkspaceCommand; }
        }

        public ICommand SaveWorkspaceCommand
        {
            get { return workspaceService.SaveWorkspaceCommand; }
        }

        public ICommand DeleteWorkspaceCommand
        {
            get { return workspaceService.DeleteWorkspaceCommand; }
        }

        public override void Cleanup()
        {
            workspaceService.WorkspaceChanged -= WorkspacesChanged;
            workspaceService.WorkspaceSaved -= WorkspacesChanged;
            workspaceService.WorkspaceDeleted -= WorkspacesChanged;
            base.Cleanup();
        }

        private void WorkspacesChanged(IWorkspace workspace)
        {
            Refresh();
        }

        private void Refresh()
        {
            Items.Clear();
            // System workspaces first, then the user's, as the workspace popup menu lists them.
            foreach (IWorkspace workspace in workspaceService.AvailableWorkspaces.OrderBy(w => w.IsSystem ? 0 : 1))
                Items.Add(new WorkspaceMenuItemViewModel(workspace, workspace == workspaceService.CurrentWorkspace));
        }
    }

    /// <summary>
    /// One workspace of the workspace menu; the parameter of the workspace apply command.
    /// </summary>
    public class WorkspaceMenuItemViewModel
    {
        public WorkspaceMenuItemViewModel(IWorkspace workspace, bool isChecked)
        {
            Workspace = workspace;
            IsChecked = isChecked;
        }

        public IWorkspace Workspace { get; private set; }

        public string DisplayName
        {
            get { return Workspace.DisplayName; }
        }

        public bool IsChecked { get; private set; }
    }
}
