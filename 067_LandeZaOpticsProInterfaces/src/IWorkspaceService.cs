/*
 * Manages workspaces: the current and default ones, the available list, WPF commands to apply,
 * save and delete, and events for change, saving, saved and deletion. Being
 * INotifyPropertyChanged, it can notify bindings when its properties change.
 * ShowSaveWorkspaceDialog returns a string, the same type SaveWorkspace and DeleteWorkspace take
 * as a workspace name. SaveWorkspace returns an IWorkspace that ChangeWorkspace accepts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IWorkspaceService : IService, INotifyPropertyChanged
    {
        IWorkspace CurrentWorkspace { get; }
        IEnumerable<IWorkspace> AvailableWorkspaces { get; }
        string CurrentName { get; }
        string CurrentWorkspaceDisplayName { get; }
        bool CurrentWorkspaceIsSystem { get; }
        IWorkspace DefaultWorkspace { get; }

        ICommand ApplyWorkspaceCommand { get; }
        ICommand SaveWorkspaceCommand { get; }
        ICommand DeleteWorkspaceCommand { get; }

        event Action<IWorkspace> WorkspaceChanged;
        event Action<IWorkspace> WorkspaceSaving;
        event Action<IWorkspace> WorkspaceSaved;
        event Action<IWorkspace> WorkspaceDeleted;

        string ShowSaveWorkspaceDialog();
        IWorkspace SaveWorkspace(string workspaceName, bool isSystem);
        bool DeleteWorkspace(string workspaceName);
        bool ChangeWorkspace(IWorkspace workspace);
    }
}
