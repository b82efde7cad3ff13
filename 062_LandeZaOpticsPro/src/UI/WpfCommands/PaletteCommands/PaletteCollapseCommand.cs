/*
 * Collapses an Expander passed as the command parameter.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    /// <summary>
    /// Class PaletteCollapseCommand.
    /// </summary>
    [ExportModuleType("PaletteCollapseCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteCollapseCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteCollapseCommand" /> class.
        /// </summary>
        public PaletteCollapseCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // "as" yields null for a null parameter or any other type, so those cases change
            // nothing.
            Expander expander = e.Parameter as Expander;
            if (expander != null)
            {
                expander.IsExpanded = false;
            }
        }
    }
}
