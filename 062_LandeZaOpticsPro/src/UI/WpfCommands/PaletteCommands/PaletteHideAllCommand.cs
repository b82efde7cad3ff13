/*
 * Hides palettes in one of two ways, chosen by the parameter type. A FineTuneFrame parameter asks
 * the frame to update with false. Any other UIElement is hidden on its own.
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
    /// Class PaletteHideAllCommand.
    /// </summary>
    [ExportModuleType("PaletteHideAllCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteHideAllCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteHideAllCommand" /> class.
        /// </summary>
        public PaletteHideAllCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is FineTuneFrame)
            {
                var frame = e.Parameter as FineTuneFrame;
                // The frame is updated only when the event came from a MyPalette. Other sources
                // leave everything unchanged.
                var palette = e.OriginalSource as MyPalette;
                if (palette != null && frame != null)
                {
                    frame.UpdateAfterCommand(false);
                }
            }
            else if (e.Parameter is UIElement)
            {
                // Hides one element and, when the parameter is a Palette, marks it not to
                // display.
                var mySender = e.Parameter as UIElement;
                if (mySender != null)
                {
                    // Hidden, not Collapsed, so the element still takes up its layout space.
                    mySender.Visibility = Visibility.Hidden;
                    var paletteParameter = e.Parameter as Palette;
                    if (paletteParameter != null)
                    {
                        paletteParameter.ShouldDisplay = false;
                    }
                }
            }
        }
    }
}
