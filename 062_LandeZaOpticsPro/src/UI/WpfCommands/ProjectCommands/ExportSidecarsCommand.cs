/*
 * Exports sidecars for the current list's items that are not in Error, preferring the selected
 * ones. Each instance resolves the selection manager and sidecar service from the service locator
 * when it is created, and both handlers use them.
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
    [ExportModuleType("ExportSidecarsCommand", typeof(BaseCommand))]
    public class ExportSidecarsCommand : ProjectCommand
    {
        #region Private fields

        IDopSelectionManager selectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();
        ISidecarService sidecarService = Services.Helper.ServiceLocator().GetModule<ISidecarService>();

        #endregion

        #region Constructor

        public ExportSidecarsCommand()
        {
        }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (selectionManager.CurrentList == null) return;

            // Clears the focused element in the sender's focus scope before exporting. The cast
            // requires the sender to be a DependencyObject.
            System.Windows.Input.FocusManager.SetFocusedElement((System.Windows.DependencyObject)sender, null);

            // With a selection, only the selected non-Error items are exported. With none, every
            // non-Error item of the current list is: 5 items with 1 in Error exports 4.
            var selectedItems = (selectionManager.SelectedItems.Count() > 0) ? selectionManager.SelectedItems.Where(i => i.ProcessingStatus != BatchStatus.Error) : selectionManager.CurrentList.Items.Where(i => i.ProcessingStatus != BatchStatus.Error);

            sidecarService.ExportForDopItems(selectedItems);
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            if(selectionManager != null)
            {
                // Only the selection counts here, so with nothing selected the command is disabled
                // even though execution could fall back to the whole list.
                e.CanExecute = selectionManager.SelectedItems.Any(i => i.ProcessingStatus != BatchStatus.Error);
            }
        }
    }
}
