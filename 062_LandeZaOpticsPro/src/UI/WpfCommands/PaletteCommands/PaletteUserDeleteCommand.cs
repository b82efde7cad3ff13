/*
 * Deletes a user palette, choosing one of two paths by the type of the command parameter.
 */
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.UI.FineTune;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    [ExportModuleType("PaletteUserDeleteCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteUserDeleteCommand : PaletteCommand
    {
        public PaletteUserDeleteCommand() { }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A Palette parameter removes itself through RemovePalette. A FineTuneFrame parameter
            // removes the MyPalette that is the event's OriginalSource. Any other parameter, or an
            // original source that is not a MyPalette, does nothing.
            if (e.Parameter is Palette)
            {
                Palette palette = e.Parameter as Palette;
                if (palette != null)
                    palette.RemovePalette();
            }
            else if (e.Parameter is FineTuneFrame)
            {
                var fineTuneFrame = e.Parameter as FineTuneFrame;
                var myPalette = e.OriginalSource as MyPalette;
                if (myPalette != null && fineTuneFrame != null)
                    fineTuneFrame.RemovePalette(myPalette);
            }
        }
    }
}
