/*
 * Flips the import tab view model's IsVisible flag when Ctrl+F10 is pressed, through one shared
 * command instance exported as a BaseCommand.
 */
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("ToggleTreeSideVisibilityCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToggleTreeSideVisibilityCommand : MainCommand
    {
        private readonly IImportTabViewModel importTabViewModel;

        [ImportingConstructor]
        public ToggleTreeSideVisibilityCommand([NotNull] IImportTabViewModel importTabViewModel)
            : base(Key.F10, ModifierKeys.Control)
        {
            this.importTabViewModel = importTabViewModel;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Each execution inverts the current value, so repeated presses alternate between
            // shown and hidden.
            this.importTabViewModel.IsVisible = !this.importTabViewModel.IsVisible;
        }
    }
}
