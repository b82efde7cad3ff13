/*
 * Opens the ambiguity window for the selected item. The command is enabled only when exactly one
 * item is selected and that item has ambiguities. MEF injects the selection manager, which is read
 * on every CanExecute query and again on execution.
 */
using LandeZa.OpticsPro.DopCommon.Ambiguity;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("ShowCafsAmbiguityWindowCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShowCafsAmbiguityWindowCommand : GeneralCommand
    {
        /// <summary>
        /// Never null after construction, because the constructor rejects null.
        /// </summary>
        private readonly IDopSelectionManager selectionManager;

        [ImportingConstructor]
        public ShowCafsAmbiguityWindowCommand(IDopSelectionManager selectionManager)
        {
            if (selectionManager == null)
                throw new ArgumentNullException("selectionManager");

            this.selectionManager = selectionManager;
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<IDopItem> items = selectionManager.SelectedItems;
            // A null selection or any count other than one disables the command; with exactly one
            // item, AmbiguityHelper decides for PrimarySelectedItem.
            if (items != null && items.Count() == 1)
            {
                e.CanExecute = AmbiguityHelper.Instance.HasAmbiguities(selectionManager.PrimarySelectedItem, false);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes PrimarySelectedItem, the same item whose ambiguities CanExecute checks.
            AmbiguityHelper.Instance.OpenModuleAmbiguityUI(selectionManager.PrimarySelectedItem);
        }
    }
}
