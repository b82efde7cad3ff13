/*
 * Exports sidecar data for items of the current list. Execution takes the selected items if there
 * are any, otherwise every item of the current list, drops those marked CannotProcess, and passes
 * the rest to the sidecar service, either interactively or directly depending on the command
 * parameter. CanExecute applies the same filter.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.UI.WpfCommands.ProjectCommands;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.Commands.ProjectCommands
{
    [ExportModuleType("ExportSidecarsCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportSidecarsCommand : ProjectCommand
    {

        private readonly IDopSelectionManager selectionManager;
        private readonly ISidecarService sidecarService;

        #region constructor

        [ImportingConstructor]
        public ExportSidecarsCommand(IDopSelectionManager selectionManager, ISidecarService sidecarService)
        {
            if (selectionManager == null)
                throw new ArgumentNullException("selectionManager");

            if (sidecarService == null)
                throw new ArgumentNullException("sidecarService");

            this.selectionManager = selectionManager;
            this.sidecarService = sidecarService;
        }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (selectionManager.CurrentList != null)
            {
                // Clears the focused element in the sender's focus scope before exporting; the
                // cast requires the sender to be a DependencyObject.
                System.Windows.Input.FocusManager.SetFocusedElement((System.Windows.DependencyObject)sender, null);
                IEnumerable<IDopItem> itemsToExport;

                // A non-empty selection wins even when none of it qualifies; in that case an empty
                // array reaches the service instead of falling back to the list.
                if (selectionManager.SelectedItems.Any())
                {
                    // we try to export the selected items first
                    itemsToExport = selectionManager.SelectedItems.Where(CanExportSidecar).ToArray();
                }
                else
                {
                    // we try to export all files to export
                    itemsToExport = selectionManager.CurrentList.Items.Where(CanExportSidecar).ToArray();
                }

                // A missing parameter counts as true, so the interactive path is the default. Any
                // non-null parameter must be a boxed bool or the cast throws. Example: a parameter
                // of false calls Export without the folder browser.
                bool showFolderBrowser = (e.Parameter == null || (bool)e.Parameter);

                if (showFolderBrowser)
                {
                    sidecarService.ExportInteractive(itemsToExport);
                }
                else
                {
                    sidecarService.Export(itemsToExport);
                }
            }
        }
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {

            // Selected items are checked even without a current list; listed items are checked
            // only when CurrentList is set.
            e.CanExecute = selectionManager.SelectedItems.Any(CanExportSidecar) || (selectionManager.CurrentList != null && selectionManager.CurrentList.Items.Any(CanExportSidecar));
        }

        private bool CanExportSidecar(IDopItem item)
        {
            return item.ProcessingStatus != BatchStatus.CannotProcess;
        }
    }
}
