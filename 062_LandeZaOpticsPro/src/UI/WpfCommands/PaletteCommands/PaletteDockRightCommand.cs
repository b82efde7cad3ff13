/*
 * Docks a palette passed as the parameter to the right dock site and forces that site to be
 * visible.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.UI.FineTune.Palettes;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    /// <summary>
    /// Class PaletteDockRightCommand.
    /// </summary>
    [ExportModuleType("PaletteDockRightCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteDockRightCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteDockRightCommand" /> class.
        /// </summary>
        public PaletteDockRightCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            Palette palette = e.Parameter as Palette;
            if (palette != null)
            {
                // Same order as the left variant: side, then Floating cleared, then the dock site
                // forced visible. Other parameters are ignored.
                palette.DockSite = Dock.Right;
                palette.Floating = false;
                palette.ForceDockSiteVisible();
            }
        }
    }
}
