/*
 * Renames the palette given as the command parameter by calling its RenamePalette; a null
 * parameter or one that is not a Palette is ignored.
 */
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    [ExportModuleType("PaletteUserRenameCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteUserRenameCommand : PaletteCommand
    {
        public PaletteUserRenameCommand() { }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            Palette palette = e.Parameter as Palette;
            if (palette != null)
                palette.RenamePalette();
        }
    }
}
