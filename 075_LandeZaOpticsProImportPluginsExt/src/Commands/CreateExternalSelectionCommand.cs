/*
 * A shared, exported routed command accepts files dropped onto the application tree and adds them
 * to the import plugin as an external selection. It is enabled only when its parameter is drop
 * data with at least one supported image file. On execution it shows and selects the import tab,
 * starts the plugin's asynchronous add, and hands that task to a progress dialog. Errors raised
 * while starting the task or showing the dialog are logged, not propagated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Log;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Progression;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Commands {
    /// <summary>
    /// This command allows the user to add a external selection in the tree view.
    /// </summary>
    [ExportModuleType("CreateExternalSelectionCommand", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CreateExternalSelectionCommand : ImportPluginCommand {
        #region Constructor & destructor

        /// <summary>
        /// Initializes a new instance of the CreateExternalSelectionCommand class.
        /// </summary>
        /// <param name="navigationService">The navigation system.</param>
        /// <param name="lazyExternalSelectionsImportPlugin">The import plugin.</param>
        /// <param name="importTabViewModel">The viewModel which display and handle the plugin controls.</param>
        [ImportingConstructor]
        public CreateExternalSelectionCommand([NotNull] IApplicationNavigationService navigationService,
            [NotNull] Lazy<IExternalSelectionsImportPlugin> lazyExternalSelectionsImportPlugin,
            [NotNull] IImportTabViewModel importTabViewModel,
            [NotNull] ICommandDataChecker commandDataChecker,
            [NotNull] IProgressionWindowService progressionWindowService) {
            this.navigationService = navigationService;
            this.lazyExternalSelectionsImportPlugin = lazyExternalSelectionsImportPlugin;
            this.importTabViewModel = importTabViewModel;
            this.commandDataChecker = commandDataChecker;
            this.progressionWindowService = progressionWindowService;
        }

        #endregion

        #region BaseRoutedCommand Members

        /// <summary>
        /// Determine if the external selection can be added.
        /// </summary>
        /// <param name="sender">The object which execute the command.</param>
        /// <param name="e">The event information.</param>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e) {
            // A parameter that is not drop data, including null, disables the command.
            var data = e.Parameter as IDropCommandData;
            if (data != null) {
                // Drops that hold only unsupported files leave the command disabled.
                e.CanExecute = commandDataChecker.GetSupportedImageFiles(data).Any();
            }
            else {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Add the external selection in the collection.
        /// </summary>
        /// <param name="sender">The object which execute the command.</param>
        /// <param name="e">The event information.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e) {
            // The direct cast relies on CanExecute having accepted the parameter. Any other
            // parameter type throws InvalidCastException here, outside the try block, so it is not
            // logged.
            var dropCommandData = (IDropCommandData) e.Parameter;
            // The import tab is made visible and selected before the work starts. Both steps run
            // outside the try block.
            importTabViewModel.IsVisible = true;
            navigationService.SelectTab(ApplicationNavigationTab.Import);


            try {
                AddExternalSelection(dropCommandData.ParentApplicationPath, dropCommandData.ToFiles());
            }
            catch (Exception ex) {
                // The exception is swallowed after logging, so a failed import is reported only in
                // the log and never to the caller.
                PelveNex.Logger.Extension.Log.Helper.ExternalSelectionsImportPlugin().Error(ex, "CreateExternalSelectionCommand failed");
            }
        }

        #endregion

        #region Private Members

        private void AddExternalSelection(string applicationFilePath, IEnumerable<String> files) {
            var options = new CreateExternalSelectionWindowOptions();
            var description = new CreateExternalSelectionFormatter();
            // Reading Value creates the plugin on first execution. The returned task is not
            // awaited here; the dialog tracks it.
            IProgression task = lazyExternalSelectionsImportPlugin.Value.AddExternalSelectionAsync(applicationFilePath, files);

            // The "as" cast passes null when the task does not implement ICancellable. The
            // formatter passed here is a separate instance from the one the options create.
            progressionWindowService.ShowProgessionDialog(task, task as ICancellable, options, description);

        }

        #endregion

        #region Fields

        /// <summary>
        /// The Lazy wrapper defers resolving the plugin until the command first runs.
        /// </summary>
        private readonly Lazy<IExternalSelectionsImportPlugin> lazyExternalSelectionsImportPlugin;
        private readonly IApplicationNavigationService navigationService;
        private readonly IImportTabViewModel importTabViewModel;

        private readonly ICommandDataChecker commandDataChecker;
        private readonly IProgressionWindowService progressionWindowService;

        #endregion
    }
}
