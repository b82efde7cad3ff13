/*
 * Imports sidecar data into items of the current list and then refreshes the customize context.
 * Execution takes the selected items if there are any, otherwise every item of the current list,
 * skips those marked CannotProcess, and passes them to ImportInteractive. It then re-applies the
 * context's current source so the modified state updates. CanExecute applies the same filter to
 * the selection and the list.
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
    [ExportModuleType("ImportSidecarsCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImportSidecarsCommand : ProjectCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly ISidecarService sidecarService;
        private readonly ICustomizeContextService customizeContextService;
        #region constructor

        [ImportingConstructor]
        public ImportSidecarsCommand(IDopSelectionManager selectionManager, ISidecarService sidecarService, ICustomizeContextService customizeContextService)
        {
            if (selectionManager == null)
                throw new ArgumentNullException("selectionManager");

            if (sidecarService == null)
                throw new ArgumentNullException("sidecarService");

            if (customizeContextService == null)
                throw new ArgumentNullException("customizeContextService");

            this.selectionManager = selectionManager;
            this.sidecarService = sidecarService;
            this.customizeContextService = customizeContextService;

        }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (selectionManager.CurrentList != null)
            {
                // Clears the focused element in the sender's focus scope before the import dialog;
                // the sender must be a DependencyObject.
                System.Windows.Input.FocusManager.SetFocusedElement((System.Windows.DependencyObject)sender, null);
                IEnumerable<IDopItem> itemsToImport;

                // A non-empty selection wins even when none of it qualifies, and then an empty
                // array is imported.
                if (selectionManager.SelectedItems.Any())
                {
                    // we try to import the selected items first
                    itemsToImport = selectionManager.SelectedItems.Where(CanExportSidecar);
                }
                else
                {
                    // we try to import all files of the current list
                    itemsToImport = selectionManager.CurrentList.Items.Where(CanExportSidecar);
                }

                // Where is deferred, so the CannotProcess filter actually runs at this ToArray
                // call.
                sidecarService.ImportInteractive(itemsToImport.ToArray(), true);

                // UpdateContext to refresh Modified status
                var source = (customizeContextService.Context == null ) ? null : customizeContextService.Context.Source;
                // When there is no context, null is still passed to UpdateContext rather than
                // skipping the call.
                customizeContextService.UpdateContext(source);
            }
        }
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {

            e.CanExecute = selectionManager.SelectedItems.Any(CanExportSidecar) || (selectionManager.CurrentList != null && selectionManager.CurrentList.Items.Any(CanExportSidecar));
        }
        /// <summary>
        /// Applies the same rule as the export command: only items whose status is not
        /// CannotProcess are imported.
        /// </summary>
        private bool CanExportSidecar(IDopItem item)
        {
            return item.ProcessingStatus != BatchStatus.CannotProcess;
        }

    }

}
