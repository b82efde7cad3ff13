/*
 * Imports sidecars for the current list's items that are not in Error, preferring the selected
 * ones. It refreshes the list only when the import reports changes. The selection manager and
 * sidecar service are resolved per instance at creation and shared by both handlers.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using System.Linq;

namespace LandeZa.OpticsPro.UI.WpfCommands.ProjectCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("ImportSidecarsCommand", typeof(BaseCommand))]
    public class ImportSidecarsCommand : ProjectCommand
    {
        #region Private fields

        IDopSelectionManager selectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();
        ISidecarService sidecarService = Services.Helper.ServiceLocator().GetModule<ISidecarService>();

        #endregion

        #region Contructor

        public ImportSidecarsCommand()
        {
        }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (selectionManager.CurrentList == null) return;

            // Clears the focused element in the sender's focus scope before importing. The cast
            // requires the sender to be a DependencyObject.
            System.Windows.Input.FocusManager.SetFocusedElement((System.Windows.DependencyObject)sender, null);

            // Selected non-Error items win. With nothing selected, all non-Error items of the list
            // are used: 4 items with 2 in Error imports for 2.
            var selectedItems = (selectionManager.SelectedItems.Count() > 0) ? selectionManager.SelectedItems.Where(i => i.ProcessingStatus != BatchStatus.Error) : selectionManager.CurrentList.Items.Where(i => i.ProcessingStatus != BatchStatus.Error);

            // Passes true as the second argument. RefreshItems runs only when the returned count
            // is above zero, so an import that touches nothing leaves the list as it is.
            if (sidecarService.ImportForDopItems(selectedItems, true) > 0)
            {
                selectionManager.CurrentList.RefreshItems();
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            if(selectionManager != null)
            {
                // Looks only at the selection, so an empty selection disables the command even
                // though execution would fall back to the whole list.
                e.CanExecute = selectionManager.SelectedItems.Any(i => i.ProcessingStatus != BatchStatus.Error);
            }
        }
    }
}
