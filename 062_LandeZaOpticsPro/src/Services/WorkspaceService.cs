using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.UI.UI.Controls;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.UI.Commands;
using Solvanex.UI.DialogBox;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Services
{
  /// <summary>
  /// Represents the workspaces system. Provides methods to handle workspaces (user defined or application defined)
  /// </summary>
  [PartCreationPolicy(CreationPolicy.Shared)]
  [Export(typeof (IService))]
  internal class WorkspaceService : IWorkspaceService, IService, ISharedModule, IModuleBase, IExtension, INotifyPropertyChanged
  {
    /// <summary>
    /// Holds the built-in "Standard" workspace first, then user workspaces loaded from disk,
    /// including the "__$$Current" entry that holds the layout in use at the last close.
    /// AvailableWorkspaces hides that entry.
    /// </summary>
    private readonly List<IWorkspace> availableWorkspaces = new List<IWorkspace>();
    private readonly IApplicationPaths applicationPaths;
    private readonly IActivationService activationService;
    private readonly IDirectoryHelper directoryHelper;
    private IWorkspace currentWorkspace;
    private string workspacePath;

    /// <summary>
    /// Gets the current workspace
    /// </summary>
    /// <value>The current workspace.</value>
    public IWorkspace CurrentWorkspace
    {
      get
      {
        return this.currentWorkspace;
      }
    }

    /// <summary>
    /// Gets the default workspace.
    /// </summary>
    /// <value>The default workspace.</value>
    public IWorkspace DefaultWorkspace
    {
      get
      {
        // First throws InvalidOperationException when no system workspace named "Standard" is
        // present.
        return this.availableWorkspaces.First<IWorkspace>(x =>
        {
          if (x.Name == "Standard")
            return x.IsSystem;
          return false;
        });
      }
    }

    /// <summary>
    /// Gets the available workspaces.
    /// </summary>
    /// <value>The available workspaces.</value>
    public IEnumerable<IWorkspace> AvailableWorkspaces
    {
      get
      {
        return this.availableWorkspaces.Where<IWorkspace>(e => e.Name != "__$$Current");
      }
    }

    /// <summary>
    /// Gets the name of the current workspace.
    /// </summary>
    /// <value>The name of the current workspace.</value>
    public string CurrentName
    {
      get
      {
        if (this.currentWorkspace == null)
          return null;
        // When the "__$$Current" layout is in use, the name reported is the workspace it was saved
        // from, as recorded in settings by name and system flag. With no match, "Standard" is
        // returned.
        if (this.currentWorkspace.Name == "__$$Current")
        {
          IWorkspace workspace = this.availableWorkspaces.FirstOrDefault<IWorkspace>(e =>
          {
            string name = e.Name;
            string workspaceFile = LandeZa.OpticsPro.Properties.Settings.Default.WorkspaceFile;
            if (name == workspaceFile)
              return e.IsSystem == LandeZa.OpticsPro.Properties.Settings.Default.IsSystemWorkspace;
            return false;
          });
          if (workspace == null)
            return "Standard";
          return workspace.Name;
        }
        return this.currentWorkspace.Name;
      }
    }

    /// <summary>
    /// Gets the name of the display of the current workspace.
    /// </summary>
    /// <value>The display name of the current workspace.</value>
    public string CurrentWorkspaceDisplayName
    {
      get
      {
        if (this.currentWorkspace == null)
          return null;
        if (this.currentWorkspace.Name == "__$$Current")
        {
          Func<IWorkspace, bool> predicate = e =>
          {
            string name = e.Name;
            string workspaceFile = LandeZa.OpticsPro.Properties.Settings.Default.WorkspaceFile;
            if (name == workspaceFile)
              return e.IsSystem == LandeZa.OpticsPro.Properties.Settings.Default.IsSystemWorkspace;
            return false;
          };
          // If no entry matches both name and system flag, falls back to a match on name alone,
          // then to "Standard".
          IWorkspace workspace = this.availableWorkspaces.FirstOrDefault<IWorkspace>(predicate) ?? this.availableWorkspaces.FirstOrDefault<IWorkspace>(e => e.Name == LandeZa.OpticsPro.Properties.Settings.Default.WorkspaceFile);
          if (workspace == null)
            return "Standard";
          return workspace.DisplayName;
        }
        return this.currentWorkspace.DisplayName;
      }
    }

    /// <summary>
    /// Get a value indicating if the current workspace is a system workspace.
    /// </summary>
    /// <value>A value indicating if the current workspace is a system workspace.</value>
    public bool CurrentWorkspaceIsSystem
    {
      get
      {
        if (this.currentWorkspace == null)
          return false;
        if (this.currentWorkspace.Name == "__$$Current")
        {
          Func<IWorkspace, bool> predicate = e =>
          {
            string name = e.Name;
            string workspaceFile = LandeZa.OpticsPro.Properties.Settings.Default.WorkspaceFile;
            if (name == workspaceFile)
              return e.IsSystem == LandeZa.OpticsPro.Properties.Settings.Default.IsSystemWorkspace;
            return false;
          };
          IWorkspace workspace = this.availableWorkspaces.FirstOrDefault<IWorkspace>(predicate) ?? this.availableWorkspaces.FirstOrDefault<IWorkspace>(e => e.Name == LandeZa.OpticsPro.Properties.Settings.Default.WorkspaceFile);
          // If neither lookup finds a workspace, the "__$$Current" entry's own flag is returned.
          if (workspace != null)
            return workspace.IsSystem;
        }
        return this.currentWorkspace.IsSystem;
      }
    }

    /// <summary>
    /// Gets the apply workspace command.
    /// </summary>
    /// <value>The apply workspace command.</value>
    public ICommand ApplyWorkspaceCommand { get; private set; }

    /// <summary>
    /// Gets the save workspace command.
    /// </summary>
    /// <value>The save workspace command.</value>
    public ICommand SaveWorkspaceCommand { get; private set; }

    /// <summary>
    /// Gets the delete workspace command.
    /// </summary>
    /// <value>The delete workspace command.</value>
    public ICommand DeleteWorkspaceCommand { get; private set; }

    /// <summary>
    /// Occurs when the current workspace changed.
    /// </summary>
    public event Action<IWorkspace> WorkspaceChanged;

    /// <summary>
    /// Occurs when a workspace is saving.
    /// </summary>
    public event Action<IWorkspace> WorkspaceSaving;

    /// <summary>
    /// Occurs when a workspace was saved.
    /// </summary>
    public event Action<IWorkspace> WorkspaceSaved;

    /// <summary>
    /// Occurs when a workspace was deleted.
    /// </summary>
    public event Action<IWorkspace> WorkspaceDeleted;

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:LandeZa.OpticsPro.Services.WorkspaceService"/> class.
    /// </summary>
    /// <param name="applyWorkspaceCommand">The apply workspace command.</param><param name="saveWorkspaceCommand">The save workspace command.</param><param name="deleteWorkspaceCommand">The delete workspace command.</param><param name="applicationPaths">The application paths.</param><param name="activationService">The activation service.</param>
    [ImportingConstructor]
    public WorkspaceService([Import("WorkspaceApplyCommand")][NotNull] BaseCommand applyWorkspaceCommand, [Import("WorkspaceSaveCommand")][NotNull] BaseCommand saveWorkspaceCommand, [Import("WorkspaceDeleteCommand")][NotNull] BaseCommand deleteWorkspaceCommand, [NotNull] IApplicationPaths applicationPaths, [NotNull] IActivationService activationService)
    {
      this.applicationPaths = applicationPaths;
      this.activationService = activationService;
      this.ApplyWorkspaceCommand = applyWorkspaceCommand;
      this.SaveWorkspaceCommand = saveWorkspaceCommand;
      this.DeleteWorkspaceCommand = deleteWorkspaceCommand;
      this.directoryHelper = PelveNex.SingletonProviderBase<DirectoryHelper, DirectoryHelper>.Instance;
    }

    /// <summary>
    /// Determines whether this instance can close.
    /// </summary>
    /// <returns><c>true</c> if this instance can close; otherwise, <c>false</c>.</returns>
    public bool CanCloseService()
    {
      return true;
    }

    /// <summary>
    /// Closes this instance.
    /// </summary>
    public void CloseService()
    {
      // Order matters. The layout is first written under "__$$Current", then settings record which
      // named workspace it came from. The next start can then restore the exact layout and still
      // show its name. CurrentWorkspaceIsSystem is read before the save, and saving does not
      // change the current workspace.
      this.SaveWorkspace("__$$Current", this.CurrentWorkspaceIsSystem);
      IWorkspace workspace = this.availableWorkspaces.FirstOrDefault<IWorkspace>(e =>
      {
        if (e.DisplayName == this.CurrentWorkspaceDisplayName)
          return e.IsSystem == this.CurrentWorkspaceIsSystem;
        return false;
      });
      // Matches on display name and system flag, and records "Standard" when nothing matches.
      LandeZa.OpticsPro.Properties.Settings.Default.WorkspaceFile = workspace == null ? "Standard" : workspace.Name;
      // Requires a current workspace to be set. LoadCurrentWorkspace only logs when no candidate
      // is applied.
      LandeZa.OpticsPro.Properties.Settings.Default.IsSystemWorkspace = this.CurrentWorkspace.IsSystem;
      LandeZa.OpticsPro.Properties.Settings.Default.Save();
    }

    /// <summary>
    /// Prepare the service.
    /// </summary>
    public void InitService()
    {
      // Order matters. The directory must exist before user files are listed. The default must be
      // loaded before user workspaces so that the duplicate check in LoadUserWorkspaces and
      // DefaultWorkspace can see it. The current workspace is chosen only after everything is
      // loaded.
      this.workspacePath = Path.Combine(this.applicationPaths.LocalApplicationDataPathDop, "Workspaces");
      this.CreateWorkspaceDirectory();
      this.LoadDefaultWorkspaceStream();
      this.LoadUserWorkspaces();
      this.LoadCurrentWorkspace();
      // Subscribed after a current workspace is chosen. On reload, that same workspace is applied
      // again.
      this.activationService.Reloaded += new Action(this.ActivationServiceReloaded);
    }

    /// <summary>
    /// Shows the save workspace dialog.
    /// </summary>
    /// <returns>The name of the new workspace, or <see langword="null"/> if the user cancelled the operation.</returns>
    public string ShowSaveWorkspaceDialog()
    {
      SaveAsDialogBox saveAsDialogBox = new SaveAsDialogBox(LandeZa.OpticsPro.Properties.Resources.Workspace_SaveTitle, LandeZa.OpticsPro.Properties.Resources.Save, this.GenerateNewSaveName(), null)
      {
        Owner = MainWindowServiceExtension.MainWindow(PelveNex.Extensibility.Services.Helper).TopMostWindow
      };
      // A cancelled or closed dialog (false or null) returns null without validating the name.
      if (saveAsDialogBox.ShowDialog() != true)
        return null;
      return this.ValidateNewWorkspaceName(saveAsDialogBox.SaveAsName);
    }

    /// <summary>
    /// The model of the workspace popup menu: the available workspaces, system ones and user ones.
    /// </summary>
    public LandeZa.OpticsPro.UI.WorkspacePopupMenu.ViewModel BuildWorkspaceMenu()
    {
      var menu = new LandeZa.OpticsPro.UI.WorkspacePopupMenu.ViewModel();
      foreach (LandeZa.OpticsPro.UI.Workspace.Workspace workspace in this.AvailableWorkspaces)
        (workspace.IsSystem ? menu.SystemWorkspaces : menu.UserWorkspaces).Add(new LandeZa.OpticsPro.UI.ViewModelItem(workspace));
      return menu;
    }

    /// <summary>
    /// Saves the current workspace to disk
    /// </summary>
    /// <param name="workspaceName">Name of the workspace.</param><param name="isSystem">Indicates if its a user or system workspace</param>
    /// <returns>The saved workspace.</returns>
    public IWorkspace SaveWorkspace(string workspaceName, bool isSystem)
    {
      LandeZa.OpticsPro.UI.Workspace.Workspace workspace = new LandeZa.OpticsPro.UI.Workspace.Workspace();
      workspace.IsSystem = isSystem;
      // WorkspaceSaving is raised before the file is written, so handlers can fill in the new
      // object. Whatever they set is what gets saved.
      this.OnWorkspaceSaving(workspace);
      // The name is used as the file name with ".xml" appended, so "Portrait" becomes
      // "Portrait.xml" in the workspaces folder.
      workspace.Save(Path.Combine(this.workspacePath, workspaceName) + ".xml");
      // Only a user entry with the same name is replaced. System entries are kept, so saving under
      // "Standard" adds a user entry beside the built-in one.
      int newIndex = this.availableWorkspaces.FindIndex(e =>
      {
        if (e.Name == workspaceName)
          return !e.IsSystem;
        return false;
      });
      if (newIndex == -1)
        this.availableWorkspaces.Add(workspace);
      else
        this.availableWorkspaces[newIndex] = workspace;
      this.OnWorkspaceSaved(workspace);
      return workspace;
    }

    /// <summary>
    /// Deletes a user workspace
    /// </summary>
    public bool DeleteWorkspace(string workspaceName)
    {
      // SingleOrDefault throws InvalidOperationException if more than one user workspace has this
      // name.
      IWorkspace workspace = this.availableWorkspaces.SingleOrDefault<IWorkspace>(e =>
      {
        if (e.Name == workspaceName)
          return !e.IsSystem;
        return false;
      });
      // System workspaces and unknown names are refused without asking the user.
      if (workspace == null)
        return false;
      if (LandeZaMessageBox.Show(LandeZa.OpticsPro.Properties.Resources.Workspace_DeleteQuestion, LandeZa.OpticsPro.Properties.Resources.Workspace_DeleteTitle, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Question, LandeZaMessageBoxResult.Yes, LandeZaMessageBoxResult.Cancel, false) != LandeZaMessageBoxResult.Yes)
        return false;
      // The entry is removed before the file is deleted. If deletion fails, a warning is logged,
      // WorkspaceDeleted is not raised, and true is still returned.
      this.availableWorkspaces.Remove(workspace);
      try
      {
        File.Delete(workspace.StorageFilePath);
        this.OnWorkspaceDeleted(workspace);
      }
      catch (Exception ex)
      {
        Log.Helper.DopCor().Warn(ex, "Unable to remove workspace: {0}", workspace.Name);
      }
      return true;
    }

    /// <summary>
    /// Changes the workspace.
    /// </summary>
    /// <param name="workspace">The workspace.</param>
    /// <returns><c>true</c> if the workspace have been changed; otherwise, <c>false</c> if there is an error when changing the workspace.</returns>
    public bool ChangeWorkspace(IWorkspace workspace)
    {
      // LoadCurrentWorkspace relies on a null argument returning false so it can try the next
      // candidate.
      if (workspace == null)
        return false;
      // The workspace is not checked against the list. Applying the current workspace again still
      // raises both notifications, which ActivationServiceReloaded relies on.
      this.currentWorkspace = workspace;
      this.OnWorkspaceChanged(this.currentWorkspace);
      return true;
    }

    /// <summary>
    /// Creates the workspace local application data workspace directory.
    /// </summary>
    private void CreateWorkspaceDirectory()
    {
      try
      {
        this.directoryHelper.TryCreateDirectory(this.workspacePath);
      }
      catch (Exception ex)
      {
        // Failure is only logged. LoadUserWorkspaces then finds no directory and only the built-in
        // workspace is available.
        Log.Helper.OpticsPro().Error(ex, "Could not create user's local workspaces folder: {0}", this.workspacePath);
      }
    }

    private void ActivationServiceReloaded()
    {
      this.ChangeWorkspace(this.CurrentWorkspace);
    }

    private string GenerateNewSaveName()
    {
      // Requires a current workspace. A named user workspace proposes its own display name.
      // Otherwise the first free numbered name is proposed: index 1, then 2 if that display name
      // is taken, and so on.
      if (!this.currentWorkspace.IsSystem && this.currentWorkspace.Name != "__$$Current")
        return this.currentWorkspace.DisplayName;
      int defaultNameIndex = 1;
      string saveName;
      do
      {
        saveName = string.Format(LandeZa.OpticsPro.Properties.Resources.Workspace_DefaultSaveNameFmt, defaultNameIndex++);
      }
      while (this.availableWorkspaces.Any<IWorkspace>(e => e.DisplayName == saveName));
      return saveName;
    }

    private string ValidateNewWorkspaceName(string newName)
    {
      string errorMessage = null;
      // Trim throws if newName is null. Empty or whitespace-only names, and names with characters
      // not allowed in a file name, are rejected; an error is shown and null is returned.
      newName = newName.Trim();
      if (string.IsNullOrEmpty(newName))
        errorMessage = LandeZa.OpticsPro.Properties.Resources.Workspace_EmptyNameError;
      else if (newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        errorMessage = LandeZa.OpticsPro.Properties.Resources.EditingError_RenameInvalidCharacters;
      if (!string.IsNullOrEmpty(errorMessage))
      {
        LandeZaMessageBox.Show(errorMessage, LandeZa.OpticsPro.Properties.Resources.Workspace_SaveTitle, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error, LandeZaMessageBoxResult.None, LandeZaMessageBoxResult.Cancel, false);
        return null;
      }
      return newName;
    }

    private void OnWorkspaceChanged(IWorkspace newWorkspace)
    {
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if (propertyChanged != null)
      {
        // Only CurrentWorkspaceDisplayName is announced. CurrentName and CurrentWorkspaceIsSystem
        // get no change notification of their own.
        string propertyNameFromExpression = PropertyChangedExtension.GetPropertyNameFromExpression<WorkspaceService>(e => e.CurrentWorkspaceDisplayName);
        propertyChanged(this, new PropertyChangedEventArgs(propertyNameFromExpression));
      }
      Action<IWorkspace> action = this.WorkspaceChanged;
      if (action == null)
        return;
      action(newWorkspace);
    }

    private void OnWorkspaceSaving(IWorkspace savingWorkspace)
    {
      Action<IWorkspace> action = this.WorkspaceSaving;
      if (action == null)
        return;
      action(savingWorkspace);
    }

    private void OnWorkspaceSaved(IWorkspace savingWorkspace)
    {
      Action<IWorkspace> action = this.WorkspaceSaved;
      if (action == null)
        return;
      action(savingWorkspace);
    }

    private void OnWorkspaceDeleted(IWorkspace workspace)
    {
      Action<IWorkspace> action = this.WorkspaceDeleted;
      if (action == null)
        return;
      action(workspace);
    }

    private void LoadDefaultWorkspaceStream()
    {
      try
      {
        using (Stream manifestResourceStream = this.GetType().Assembly.GetManifestResourceStream("LandeZa.OpticsPro.Resources.DefaultWorkspace.xml"))
          this.availableWorkspaces.Add(LandeZa.OpticsPro.UI.Workspace.Workspace.Load(manifestResourceStream, "Standard"));
      }
      catch (Exception ex)
      {
        Log.Helper.OpticsPro().Warn(ex, "Could not load default workspace");
        // Rethrown so that InitService fails. Without the built-in workspace, DefaultWorkspace
        // cannot resolve.
        throw;
      }
    }

    private void LoadUserWorkspaces()
    {
      string workspacePath = this.workspacePath;
      if (string.IsNullOrEmpty(workspacePath) || !Directory.Exists(workspacePath))
        return;
      foreach (LandeZa.OpticsPro.UI.Workspace.Workspace userWorkspace in Directory.GetFiles(workspacePath, "*.xml").Select<string, LandeZa.OpticsPro.UI.Workspace.Workspace>(file => LandeZa.OpticsPro.UI.Workspace.Workspace.Load(file)))
      {
        // Skips null results and layouts with neither dock sites nor palettes. Also skips a file
        // whose name and system flag match an entry already loaded.
        if (userWorkspace != null && (userWorkspace.DockSites.Count > 0 || userWorkspace.Palettes.Count > 0) && this.availableWorkspaces.All<IWorkspace>(x => x.Name != userWorkspace.Name || x.IsSystem != userWorkspace.IsSystem))
          this.availableWorkspaces.Add(userWorkspace);
      }
    }

    private void LoadCurrentWorkspace()
    {
      // Tries three candidates in order: the "__$$Current" layout from the last close, then the
      // workspace named in settings with a matching system flag, then the built-in "Standard".
      // ChangeWorkspace returns false only for null, so the first candidate found wins.
      // DefaultWorkspace throws rather than returning null, so the warning below is reached only
      // if that lookup yields null.
      if (this.ChangeWorkspace(this.availableWorkspaces.FirstOrDefault<IWorkspace>(x => x.Name == "__$$Current")) || this.ChangeWorkspace(this.availableWorkspaces.FirstOrDefault<IWorkspace>(x =>
      {
        if (x.Name == LandeZa.OpticsPro.Properties.Settings.Default.WorkspaceFile)
          return x.IsSystem == LandeZa.OpticsPro.Properties.Settings.Default.IsSystemWorkspace;
        return false;
      })) || this.ChangeWorkspace(this.DefaultWorkspace))
        return;
      Log.Helper.OpticsPro().Warn("Could not load any workspace");
    }
  }
}
