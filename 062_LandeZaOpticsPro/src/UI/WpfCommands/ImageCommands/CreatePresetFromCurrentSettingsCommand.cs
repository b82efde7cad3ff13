/*
 * Creates a preset from the settings of one image through the shared preset manager. The image is
 * the item passed as the command parameter or, when none is passed, the primary selection. The
 * command is enabled only when preset editing is not active, exactly one item is selected, and the
 * chosen item is an input item with no reason it cannot be processed.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PresetManager;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;


namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    [ExportModuleType("CreatePresetFromCurrentSettingsCommand", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CreatePresetFromCurrentSettingsCommand : ImageCommand
    {
        private readonly IDopSelectionManager selectionManager;

        [ImportingConstructor]
        public CreatePresetFromCurrentSettingsCommand(IDopSelectionManager selectionManager)
        {
            if (selectionManager == null)
            {
                throw new ArgumentNullException("selectionManager");
            }
            this.selectionManager = selectionManager;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var source = e.Parameter as IDopItem;
            // With no item parameter, the primary selection's settings are used; CanExecute
            // enables the command only when that selection is an input item.
            if (source == null)
            {
                PresetManager.PresetManager.SharedPresetManager.CreatePresetFromSettings(selectionManager.PrimarySelectedItem.Settings);
            }
            else
            {
                PresetManager.PresetManager.SharedPresetManager.CreatePresetFromSettings(source.Settings);
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // EditActivated is a nullable flag; null counts as not editing, so only an explicit
            // true disables the command.
            if (PresetManager.PresetManager.SharedPresetManager.EditActivated != null && (bool) PresetManager.PresetManager.SharedPresetManager.EditActivated)
            {
                e.CanExecute = false;
                e.Handled = true;
            }
            else
            {
                var source = e.Parameter as IDopItem;
                IDopInputItem item;
                if (source == null)
                {
                    item = selectionManager.PrimarySelectedItem != null ? selectionManager.PrimarySelectedItem as IDopInputItem : null;
                }
                else
                {
                    item = source as IDopInputItem;
                }
                // The single-selection check applies even when an item is passed as the parameter,
                // so a command bound to one item stays disabled while several items are selected.
                e.CanExecute = item != null && selectionManager.SelectedItems.Count() == 1 && !item.CannotProcessReason.HasValue;
                e.Handled = true;
            }
        }
    }
}
