using System.Collections.Generic;
using System.Windows;
using PelveNex.Extensibility;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Use by the <c>WorkspaceService</c>.
    /// </summary>
    public partial class WorkspacePopupMenu
    {
        #region Construction and destruction

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        public WorkspacePopupMenu()
        {
            InitializeComponent();
        }

        #endregion

        #region Model class

        /// <summary>
        /// The model view exporting the information of all the known workspaces (system and user).
        /// </summary>
        public class ViewModel
        {
            /// <summary>
            /// Creates a new instance of the class.
            /// </summary>
            public ViewModel()
            {
                // Both lists exist from construction, so callers add to them and never replace
                // them.
                SystemWorkspaces = new List<ViewModelItem>();
                UserWorkspaces = new List<ViewModelItem>();
            }

            /// <summary>
            /// Gets a value indicating whether the user has saved one or more workspaces.
            /// </summary>
            public bool HasUserWorkspaces
            {
                // True only when at least one user workspace is present.
                get { return UserWorkspaces != null && UserWorkspaces.Count > 0; }
            }

            /// <summary>
            /// Gets the list of all the system workspaces.
            /// </summary>
            public List<ViewModelItem> SystemWorkspaces
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the list of all the user workspaces.
            /// </summary>
            public List<ViewModelItem> UserWorkspaces
            {
                get;
                private set;
            }
        }

        #endregion

        /// <summary>Workspace commands</summary>
        public static BaseCommand ApplyWorkspaceCommand = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<BaseCommand>("WorkspaceApplyCommand");
        /// <summary>Workspace commands</summary>
        public static BaseCommand WorkspaceDeleteCommand = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<BaseCommand>("WorkspaceDeleteCommand");
        /// <summary>Workspace commands</summary>
        public static BaseCommand WorkspaceSaveCommand = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<BaseCommand>("WorkspaceSaveCommand");
    }
}
