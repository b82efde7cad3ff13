/*
 * Context menu whose create-palette and show/hide-all-palettes items receive the owning
 * FineTuneFrame as their command parameter.
 */
using System.Windows.Controls;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    public partial class WorkspacePopupMenu : System.Windows.Controls.ContextMenu
    {
        public WorkspacePopupMenu(FineTuneFrame frame)
        {
            InitializeComponent();
            this.CreatePaletteMenuItem.CommandParameter = frame;
            this.HideShowAllPaletteMenuItem.CommandParameter = frame;
        }
        /// <summary>
        /// Resolved once, when the type is first used, from the service locator, and then shared by
        /// every menu instance.
        /// </summary>
        public static Solvanex.UI.Commands.BaseCommand PaletteUserCreateCommand = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<Solvanex.UI.Commands.BaseCommand>("PaletteUserCreateCommand");
        public static Solvanex.UI.Commands.BaseCommand PaletteToggleAllCommand = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<Solvanex.UI.Commands.BaseCommand>("PaletteToggleAllCommand");
    }
}
