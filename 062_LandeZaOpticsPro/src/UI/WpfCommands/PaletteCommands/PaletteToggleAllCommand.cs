/*
 * Toggles visibility of all palettes through the main window service. The command is bound to F9
 * by its constructor.
 */
using System.Windows.Input;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    /// <summary>
    /// Class PaletteToggleAllCommand.
    /// </summary>
    [ExportModuleType("PaletteToggleAllCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteToggleAllCommand : PaletteCommand
    {
        /// <summary>
        /// Injected through the importing constructor and used for the toggle itself.
        /// </summary>
        private readonly IMainWindowService mainWindowService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteToggleAllCommand" /> class.
        /// </summary>
        /// <param name="mainWindowService">The main window service.</param>
        [ImportingConstructor]
        public PaletteToggleAllCommand(IMainWindowService mainWindowService)
            : base(Key.F9)
        {
            this.mainWindowService = mainWindowService;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter and event source are ignored. Each run flips the visibility once.
            this.mainWindowService.TogglePalettesVisibility();
        }
    }
}
