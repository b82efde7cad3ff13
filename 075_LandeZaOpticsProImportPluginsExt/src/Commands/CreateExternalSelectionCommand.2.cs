using System;
using System.Diagnostics;
using System.Threading;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.AnalyticsHelper;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.LocalizationHelpers;
using Solvanex.Analytics.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Commands
{
    /// <summary>Create external selection command</summary>
    public class CreateExternalSelectionCommand : ImportPluginCommandBase<Lazy<IExternalSelectionsImportPlugin>>
    {
        /// <summary>Initializes a new instance of the <see cref="T:LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Commands.CreateExternalSelectionCommand"/> class.</summary>
        /// <param name="applicationNavigationService">IApplicationNavigationService interface.</param>
        /// <param name="importPlugin">The import plugin.</param>
        /// <param name="externalSelectionsTabViewModel">The external selections tab view model.</param>
        /// <param name="commandDataChecker">The command data checker.</param>
        /// <param name="progressionWindowService">The progression window service.</param>
        public CreateExternalSelectionCommand([NotNull] IApplicationNavigationService applicationNavigationService, [NotNull] Lazy<IExternalSelectionsImportPlugin> importPlugin, [NotNull] IImportTabViewModel externalSelectionsTabViewModel, [NotNull] ICommandDataChecker commandDataChecker, [NotNull] IProgressionWindowService progressionWindowService) : base(applicationNavigationService, importPlugin, externalSelectionsTabViewModel, commandDataChecker, progressionWindowService)
        {
        }

        /// <summary>
        /// Runs the outside application on the given files and blocks on the progress dialog,
        /// reporting success only after the dialog closes.
        /// </summary>
        protected override void InternalExecute(object parameter)
        {
            // The sleep holds the executing thread for the full three seconds before the import
            // starts.
            Thread.Sleep(3000); // Force refresh of the menubar by waiting until the dropdownlist is closed

            // The progression must be assigned before the dialog is shown so the view has
            // something to display.
            var dropCommandData = (IDropCommandData) parameter;
            ProgressionViewModel = ImportPlugin.Value.AddExternalSelectionAsync(dropCommandData.ParentApplicationPath, dropCommandData.ToFiles());
            // ShowDialog is modal, so execution stays here until the user or the progression
            // closes the window.
            View.Value.ShowDialog();

            EventHelper.OnCommandExecuted(CommandResult.Success);
        }
    }
}
