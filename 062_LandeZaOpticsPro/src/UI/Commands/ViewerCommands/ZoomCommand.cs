/*
 * Registers a viewer command named ZoomCommand whose can-execute and executed handlers have empty
 * bodies, so the routed event arguments pass through unchanged and nothing happens.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    [ExportModuleType("ZoomCommand", typeof(BaseCommand))]
    public class ZoomCommand : ViewerCommand
    {
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
        }
    }
}
