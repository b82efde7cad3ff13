/*
 * Shows palettes in one of two ways, chosen by the parameter type. A FineTuneFrame parameter asks
 * the frame to update with true, mirroring the hide-all command. Any other UIElement is made
 * visible on its own.
 */
using System.Windows;
using System.Windows.Input;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.UI.FineTune;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    /// <summary>
    /// Class PaletteShowAllCommand.
    /// </summary>
    [ExportModuleType("PaletteShowAllCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteShowAllCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteShowAllCommand" /> class.
        /// </summary>
        public PaletteShowAllCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is FineTuneFrame)
            {
                var frame = e.Parameter as FineTuneFrame;
                // The frame is updated only when the event came from a MyPalette. Other sources do
                // nothing.
                var palette = e.OriginalSource as MyPalette;
                if (palette != null && frame != null)
                {
                    frame.UpdateAfterCommand(true);
                }
            }
            else if (e.Parameter is UIElement)
            {
                var mySender = e.Parameter as UIElement;
                if (mySender != null)
                {
                    // For a Palette, its dock site is forced visible before the palette itself is
                    // set to Visible.
                    if (e.Parameter is Palette)
                    {
                        (e.Parameter as Palette).ForceDockSiteVisible();
                    }
                    mySender.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
