using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility.Interfaces;
using Solvanex.Export.Interfaces;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Solvanex.Export.Interfaces.ActionCommand;

namespace FileExport.Commands
{
    /// <summary>
    /// Command that export the DOP file selected directly to a variety of file formats based on the
    /// default settings defined in the output setting manage.
    /// </summary>
    [ExportModuleType("QuickFileExportCommand", typeof(ISharedCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class QuickFileExportCommand : ISharedCommand
    {
        #region Fields

        /// <summary>
        /// The command is exported as a Shared ISharedCommand, so MEF creates one instance per
        /// container.
        /// </summary>
        private readonly IExportService exportService;

        private readonly IExportPlugin fileExportPlugin;

        private readonly ISortedItemsProvider sortedItemsProvider;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickFileExportCommand"/> class.
        /// </summary>
        /// <param name="exportService">The export service.</param>
        /// <param name="fileExportPlugin">The file export plugin.</param>
        /// <param name="sortedItemsProvider">The sorted items provider.</param>
        /// <exception cref="System.ArgumentNullException">
        /// exportService
        /// or
        /// fileExportPlugin
        /// or
        /// sortedItemsProvider
        /// </exception>
        [ImportingConstructor]
        public QuickFileExportCommand(IExportService exportService, [Import("FileExportPlugin")] IExportPlugin fileExportPlugin, ISortedItemsProvider sortedItemsProvider)
        {
            // Null checks are explicit here, unlike the [NotNull] contracts used elsewhere, and
            // each throws with the parameter name.
            if (exportService == null)
            {
                throw new ArgumentNullException("exportService");
            }
            if (fileExportPlugin == null)
            {
                throw new ArgumentNullException("fileExportPlugin");
            }
            if (sortedItemsProvider == null)
            {
                throw new ArgumentNullException("sortedItemsProvider");
            }
            this.exportService = exportService;
            this.fileExportPlugin = fileExportPlugin;
            this.sortedItemsProvider = sortedItemsProvider;
        }

        #endregion Constructor

        #region ICommand Members

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to a null reference.</param>
        /// <returns>
        /// Bool indicating if the command can be executed.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // The selection is queried and filtered on every call, so the result follows the
            // current selection. It is false when no selected item survives the filters.
            return this.GetSelectedItems().Any();
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to a null reference.</param>
        public void Execute(object parameter)
        {
            IEnumerable<IDopItem> itemsToProcess = this.GetSelectedItems();
            // The items are fixed when the command runs, so selection changes after this do not
            // alter the export. The plugin passed is the shared FileExportPlugin instance.
            this.exportService.StartExport(this.fileExportPlugin, null, itemsToProcess);
        }

        #region Private helpers

        private IEnumerable<IDopItem> GetSelectedItems()
        {
            // Keeps the provider's sort order and drops offline items and items whose
            // ShouldProcess is N. ToArray fixes the result at call time, so later enumeration by
            // the export does not re-run the query.
            return this.sortedItemsProvider.GetSortedSelectedItems()
                .Where(i => i.ProcessingStatus != BatchStatus.CannotProcess)
                .Where(i => (i as IDopInputItem)?.ShouldProcess != ShouldProcess.No).ToArray();
        }

        #endregion Private helpers

        #endregion ICommand Members
    }
}
