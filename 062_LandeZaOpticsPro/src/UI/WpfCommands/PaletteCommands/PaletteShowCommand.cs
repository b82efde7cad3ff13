/*
 * Shows a UIElement passed as the command parameter. If it is a Palette, its dock site is forced
 * visible first.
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
    /// Class PaletteShowCommand.
    /// </summary>
    [ExportModuleType("PaletteShowCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteShowCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteShowCommand" /> class.
        /// </summary>
        public PaletteShowCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Get the targeted sender object
            var mySender = e.Parameter as UIElement;
            if (mySender != null)
            {
                // Order matters: the dock site is made visible, then the palette. A plain
                // UIElement skips the dock-site step. A null parameter does nothing.
                if (e.Parameter is Palette)
                {
                    (e.Parameter as Palette).ForceDockSiteVisible();
                }
                mySender.Visibility = Visibility.Visible;
            }
        }
    }
}
