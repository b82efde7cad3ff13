/*
 * Copies the correction settings of one image into a static slot that other code reads through the
 * internal Clipboard property, bound to Ctrl+Shift+C. The command parameter picks the image,
 * falling back to the primary selection, and availability requires a single processable input
 * item.
 */
namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType("CopySettingsCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CopySettingsCommand : ImageCommand
    {
        #region Storage

        /// <summary>
        /// Static, so one copied value is shared across instances; constructing the command sets it
        /// back to null.
        /// </summary>
        private static ICorrectionSettings clipboard;

        private readonly IDopSelectionManager selectionManager;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public CopySettingsCommand(IDopSelectionManager selectionManager)
            : base(Key.C, ModifierKeys.Control | ModifierKeys.Shift)
        {
            if (selectionManager == null)
            {
                throw new ArgumentNullException("selectionManager");
            }

            this.selectionManager = selectionManager;
            clipboard = null;
        }

        #endregion

        internal static ICorrectionSettings Clipboard => clipboard;

        #region Private methods

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var param = e.Parameter as IDopItem;

            if (param == null)
            {
                // With no item parameter, settings come from the primary selected item, which
                // CanExecute has required to be an input item.
                clipboard = this.selectionManager.PrimarySelectedItem.Settings.Clone();
            }
            else
            {
                clipboard = param.Settings.Clone();
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            var selectedItem = e.Parameter as IDopItem;
            
            var selectedInputItem =
                selectedItem == null
                    ? this.selectionManager.PrimarySelectedItem as IDopInputItem
                    : selectedItem as IDopInputItem;

            // The single-selection check applies even when a parameter names an item, so with two
            // images selected the command is disabled for either one.
            e.CanExecute = selectedInputItem != null && 
                           this.selectionManager.SelectedItems.Count() == 1 &&
                           !selectedInputItem.CannotProcessReason.HasValue;
            e.Handled = true;
        }

        #endregion
    }
}
