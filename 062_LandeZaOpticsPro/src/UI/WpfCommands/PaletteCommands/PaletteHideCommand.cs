/*
 * Hides a palette passed as the command parameter and marks it not to be displayed.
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
    /// Class PaletteHideCommand.
    /// </summary>
    [ExportModuleType("PaletteHideCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteHideCommand : PaletteCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var mySender = e.Parameter as UIElement;
            // Any UIElement that passes this check is then cast to Palette, so callers must pass a
            // Palette. Hidden keeps the element's layout space.
            if (mySender != null)
            {
                mySender.Visibility = Visibility.Hidden;
                ((Palette)e.Parameter).ShouldDisplay = false;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteHideCommand" /> class.
        /// </summary>
        public PaletteHideCommand()
        {
        }
    }
}
