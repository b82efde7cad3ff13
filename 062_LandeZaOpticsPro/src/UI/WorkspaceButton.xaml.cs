/*
 * Title-bar workspace drop-down. On first load the label is sized to fit the longest workspace
 * name, and its text is bound to the workspace service's current display name. A new workspace
 * context menu, with its DataContext set by the service, is built each time the drop-down asks for
 * one. All three steps fetch the WorkspaceService from the service locator.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Bouton Workspace pour la barre de titre.
    /// </summary>
    public partial class WorkspaceButton : System.Windows.Controls.UserControl
    {
        public WorkspaceButton()
        {
            InitializeComponent();

            this.m_dropDown.OnBuildContextMenu += this.BuildContextMenu;
            Loaded += WorkspaceButtonLoaded;
        }

        public double ComboWidth
        {
            get { return (double)GetValue(ComboWidthProperty); }
            set { SetValue(ComboWidthProperty, value); }
        }
        /// <summary>
        /// Defaults to 150, and a change triggers a new layout measure.
        /// </summary>
        public static readonly DependencyProperty ComboWidthProperty = DependencyProperty.Register("ComboWidth", typeof(double), typeof(WorkspaceButton),
            new FrameworkPropertyMetadata(150.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        private void WorkspaceButtonLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes at once, so the sizing and binding run only on the first Loaded, even
            // if the control is reloaded.
            Loaded -= WorkspaceButtonLoaded;
            this.m_dropDown.ClearValue(WidthProperty);

            // Falls back to 130 when no width could be computed, for example when there are no
            // workspaces.
            this.m_dropDown.m_tbLabel.Width = ComputeWorkspaceNameWidth(this.m_dropDown) ?? DefaultWidth;

            BindButtonLabel();
        }

        const double DefaultWidth = 130.0; // in device-independent pixel

        System.Nullable<double> ComputeWorkspaceNameWidth(LandeZa.OpticsPro.Controls.UserDropDownButton ctrl)
        {
            var workspaceService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<LandeZa.OpticsPro.Services.WorkspaceService>(null);

            // Chooses by character count, not by rendered width, and gives null when there are no
            // workspaces.
            var longestWorkspaceName = workspaceService.AvailableWorkspaces
                .OrderByDescending(workspace => workspace.DisplayName.Length)
                .Select(workspace => workspace.DisplayName)
                .FirstOrDefault();

            var tbWidth = ctrl.ComputeBestWidth(longestWorkspaceName);

            // Adds 10 units of padding, so a best width of 120 gives 130. Lifted addition keeps a
            // null result null, which makes the caller use DefaultWidth.
            return tbWidth += 10;
        }

        System.Windows.Controls.ContextMenu BuildContextMenu()
        {
            var menu = new WorkspacePopupMenu();
            var workspaceService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<LandeZa.OpticsPro.Services.WorkspaceService>(null);
            // Built fresh on each open, so the menu shows the service's current workspaces.
            menu.DataContext = workspaceService.BuildWorkspaceMenu();
            return menu;
        }

        void BindButtonLabel()
        {
            // Bound to the service itself, so the label follows every change of the current
            // workspace.
            var binding = new Binding("CurrentWorkspaceDisplayName");
            binding.Source = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<LandeZa.OpticsPro.Services.WorkspaceService>(null);
            this.m_dropDown.m_tbLabel.SetBinding(TextBlock.TextProperty, binding);
        }
    }
}
