/*
 * Applies the correction settings held in CopySettingsCommand.Clipboard to the selected images and
 * is bound to Ctrl+Shift+V. Execution walks the customize contexts of the selection and hands each
 * controller a clone of the copied settings. The enable check reads the selection manager instead:
 * it needs copied settings and at least one selected input item without a CannotProcessReason. The
 * clipboard is a static member read through the copy command's type, so pasting does nothing until
 * a copy has run.
 */
namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Pastes the settings that <see cref="CopySettingsCommand"/> copied onto every selected image.
    /// </summary>
    [ExportModuleType("PasteSettingsCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PasteSettingsCommand : ImageCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly ICustomizeContextService customizeContextService;

        [ImportingConstructor]
        public PasteSettingsCommand(IDopSelectionManager selectionManager, ICustomizeContextService customizeContextService)
            : base(Key.V, ModifierKeys.Control | ModifierKeys.Shift)
        {
            if (selectionManager == null)
            {
                throw new ArgumentNullException("selectionManager");
            }
            if (customizeContextService == null)
            {
                throw new ArgumentNullException("customizeContextService");
            }

            this.selectionManager = selectionManager;
            this.customizeContextService = customizeContextService;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The clipboard is read once into a local, so the null check and every clone below use
            // the same settings object even if the clipboard is replaced meanwhile.
            ICorrectionSettings clipboard = CopySettingsCommand.Clipboard;
            if (clipboard == null)
            {
                return;
            }

            // Each selected image gets its own copy of the copied settings.
            foreach (ICustomizeContext context in this.customizeContextService.GetSelectedItemsContexts())
            {
                context.Controller.ApplyCorrectionSettings(clipboard.Clone(), false);
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled once settings were copied and at least one selected image can be processed.
            e.CanExecute = CopySettingsCommand.Clipboard != null &&
                           this.selectionManager.SelectedItems != null &&
                           this.selectionManager.SelectedItems.OfType<IDopInputItem>().Any(item => !item.CannotProcessReason.HasValue);
            e.Handled = true;
        }
    }
}
