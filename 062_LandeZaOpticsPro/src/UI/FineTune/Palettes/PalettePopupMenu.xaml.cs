/*
 * Builds a palette's context menu. Every menu item's command is aimed at that palette, and items
 * that don't fit its current state are hidden. The command instances are fetched by name from the
 * service locator into static fields when the class is first used, and each item is matched by
 * comparing its Command with them. The palette passed in is also stored in the static PaletteRef,
 * which all menus share.
 */
using System.Windows;
using System.Windows.Controls;
using Solvanex.UI.Commands;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Logique d'interaction pour PalettePopupMenu.xaml
    /// </summary>
    public partial class PalettePopupMenu : ContextMenu
    {
        #region Constructor/Destructor

        public PalettePopupMenu(Palette palette)
        {
            PaletteRef = palette;
            InitializeComponent();
            this.Style = (Style)FindResource(typeof(ContextMenu));

            // With no palette, each item keeps the target and visibility set in markup.
            if (palette == null)
                return;

            foreach (var item in Items)
            {
                var menuItem = item as MenuItem;
                if (menuItem != null)
                {
                    menuItem.CommandTarget = palette;
                    // Collapse shows only when the palette is expanded and Expand only when it
                    // isn't, so at most one of the pair appears.
                    if (menuItem.Command == PaletteCollapseCommand)
                    {
                        menuItem.Visibility = palette.IsExpanded ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (menuItem.Command == PaletteExpandCommand)
                    {
                        menuItem.Visibility = palette.IsExpanded ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else if (menuItem.Command == PaletteDockLeftCommand)
                    {
                        // A dock side is offered when the palette floats or is docked elsewhere.
                        // For example, a palette docked left offers Dock Right but not Dock Left.
                        var isTargetVisible = palette.Floating || palette.DockSite != Dock.Left;
                        menuItem.Visibility = isTargetVisible ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (menuItem.Command == PaletteDockRightCommand)
                    {
                        var isTargetVisible = palette.Floating || palette.DockSite != Dock.Right;
                        menuItem.Visibility = isTargetVisible ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (menuItem.Command == PaletteFloatCommand || menuItem.Command == PaletteUpDockCommand || menuItem.Command == PaletteDownDockCommand)
                    {
                        // Float and moving up or down the dock apply only to palettes that are
                        // docked.
                        menuItem.Visibility = palette.Floating ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else if (menuItem.Command == PaletteUserRenameCommand || menuItem.Command == PaletteUserDeleteCommand)
                    {
                        // Rename, delete and their separator appear only for a MyPalette. Items
                        // for other commands, such as hide, keep their markup visibility.
                        menuItem.Visibility = palette is MyPalette ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
            UserPaletteSeparator.Visibility = palette is MyPalette ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region Inner properties

        /// <summary>
        /// Because it is static, it holds the palette given to the most recently constructed menu.
        /// </summary>
        public static Palette PaletteRef;


        public static BaseCommand PaletteUserRenameCommand = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteUserRenameCommand");
        public static BaseCommand PaletteFloatCommand      = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteFloatCommand");
        public static BaseCommand PaletteDockCommand       = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteDockCommand");
        public static BaseCommand PaletteDockLeftCommand   = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteDockLeftCommand");
        public static BaseCommand PaletteDockRightCommand  = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteDockRightCommand");
        public static BaseCommand PaletteExpandCommand     = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteExpandCommand");
        public static BaseCommand PaletteCollapseCommand   = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteCollapseCommand");
        public static BaseCommand PaletteHideCommand       = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteHideCommand");
        public static BaseCommand PaletteUserDeleteCommand = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteUserDeleteCommand");
        public static BaseCommand PaletteUpDockCommand     = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteUpDockCommand");
        public static BaseCommand PaletteDownDockCommand   = Services.Helper.ServiceLocator().GetModule<BaseCommand>("PaletteDownDockCommand");
        #endregion
    }
}
