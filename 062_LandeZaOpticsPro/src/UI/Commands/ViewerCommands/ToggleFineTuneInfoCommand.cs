/*
 * Binds Ctrl+H to flipping the FinetuneInfoOn user setting; this command inherits ImageCommand and
 * only inverts that stored bool.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.UI.WpfCommands.ImageCommands;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    [ExportModuleType("ToggleFineTuneInfoCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToggleFineTuneInfoCommand : ImageCommand
    {
        public ToggleFineTuneInfoCommand()
            : base(Key.H, ModifierKeys.Control)
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
			// Each execution inverts the current value, so two presses restore the original state.
			Properties.Settings.Default.FinetuneInfoOn = !Properties.Settings.Default.FinetuneInfoOn;
		}
	}
}
