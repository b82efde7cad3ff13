/*
 * Docks a palette passed as the parameter back to its current dock site and forces that site to be
 * visible.
 */
using System.Windows;
using System.Windows.Input;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.UI.FineTune.Palettes;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    /// <summary>
    /// Class PaletteDockCommand.
    /// </summary>
    [ExportModuleType("PaletteDockCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteDockCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteDockCommand" /> class.
        /// </summary>
        public PaletteDockCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            Palette palette = e.Parameter as Palette;
            if (palette != null)
            {
                // DockSite is left as it is, unlike the left and right variants. Floating is
                // cleared before the dock site is forced visible.
                palette.Floating = false;
                palette.ForceDockSiteVisible();
            }
        }
    }
}
