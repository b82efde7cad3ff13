/*
 * Creates a user palette through the injected palette controller and is enabled only while the
 * elite feature reports IsActivated. The constructor rejects null for both dependencies, so later
 * calls use them without checks.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    [ExportModuleType("PaletteUserCreateCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteUserCreateCommand : PaletteCommand
    {
        private readonly IPaletteController paletteController;
        private readonly IOpticsProEliteFeature opticsProEliteFeature;
       
        [ImportingConstructor]
        public PaletteUserCreateCommand(IPaletteController paletteController, IOpticsProEliteFeature opticsProEliteFeature)
        {
            if (paletteController == null)
                throw new ArgumentNullException("paletteController");

            if (opticsProEliteFeature == null)
                throw new ArgumentNullException("opticsProEliteFeature");

            this.paletteController = paletteController;
            this.opticsProEliteFeature = opticsProEliteFeature;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Creation is left entirely to the controller, and the command parameter is not read.
            paletteController.CreateUserPalette();
        }

        /// <summary>
        /// Marking the query as handled stops it from routing further, so this answer is the final
        /// one for the target element.
        /// </summary>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = opticsProEliteFeature.IsActivated;
            e.Handled = true;
        }
    }
}
