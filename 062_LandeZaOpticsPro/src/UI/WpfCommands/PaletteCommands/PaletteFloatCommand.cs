/*
 * Sets a palette passed as the parameter to floating.
 */
using System.Windows.Input;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.UI.FineTune.Palettes;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    /// <summary>
    /// Class PaletteFloatCommand.
    /// </summary>
    [ExportModuleType("PaletteFloatCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteFloatCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteFloatCommand" /> class.
        /// </summary>
        public PaletteFloatCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            Palette palette = e.Parameter as Palette;
            if (palette != null)
            {
                // Unlike the dock commands, this changes neither DockSite nor dock-site
                // visibility. Other parameters are ignored.
                palette.Floating = true;
            }
        }
    }
}
