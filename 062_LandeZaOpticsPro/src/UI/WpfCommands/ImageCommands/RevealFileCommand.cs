/*
 * Exported as a shared command module under the RevealFileCommand name; both routed-event handlers
 * have empty bodies, so executing it changes nothing and it sets no CanExecute value.
 */
namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType("RevealFileCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RevealFileCommand : ImageCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {

        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            
        }
    }
}
