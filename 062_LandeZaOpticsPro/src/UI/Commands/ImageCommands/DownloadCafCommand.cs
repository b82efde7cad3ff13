/*
 * Enables and runs a download of missing correction module files for one film-strip item.
 * CanExecuteRoutedEvent and ExecutedRoutedEvent both unpack the same Tuple parameter through
 * TryGetParameters. CanExecuteRoutedEvent asks the film strip view model whether the item's module
 * status is NoCafButAvailable. ExecutedRoutedEvent builds body and lens id lists for the item and
 * shows a modal installer dialog owned by the main window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.OctopusClient;
using LandeZa.OpticsPro.UI.Commands.ImageCommands;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.UI.WpfCommands.ImageCommands;
using Solvanex.CafManagement;
using PelveNex.Extensibility.Attributes;
using PelveNex.CorrectionEngine.Metadata;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{
    [ExportModuleType(nameof(DownloadCafCommand), typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DownloadCafCommand : ImageCommand
    {
        private readonly IMainWindowService mainWindowService;
        /// <summary>
        /// Lazy, so the film strip view model is only resolved the first time CanExecute needs to
        /// look an item up.
        /// </summary>
        private readonly Lazy<DopFilmStripViewModel> filmStripViewModel;

        [ImportingConstructor]
        public DownloadCafCommand(Lazy<DopFilmStripViewModel> filmStripViewModel, IMainWindowService mainWindowService)
        {
            if (mainWindowService == null)
            {
                throw new ArgumentNullException(nameof(mainWindowService));
            }

            if (filmStripViewModel == null)
            {
                throw new System.ArgumentNullException(nameof(filmStripViewModel));
            }

            this.mainWindowService = mainWindowService;
            this.filmStripViewModel = filmStripViewModel;
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            IDopItem item;
            CafInstallOrigin origin;

            // A parameter that is not a Tuple, or whose first element is not an IDopItem, leaves
            // the command disabled.
            if (TryGetParameters(e.Parameter, out item, out origin)
                && item != null)
            {
                var itemViewModel = filmStripViewModel.Value.FindItem(item);
                // The item must also be known to the film strip; an item it cannot find is treated
                // like one with no module available.
                e.CanExecute = itemViewModel != null
                               && itemViewModel.ModuleStatusViewModel.Status == ModuleStatus.NoCafButAvailable;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IDopItem item;
            CafInstallOrigin origin;

            if (TryGetParameters(e.Parameter, out item, out origin)
                && item != null)
            {
                ICollection<BodyType> bodyTypeIds;
                ICollection<string> lensTypeIds;

                // ModuleInstaller works on item collections, so the single item is wrapped in a
                // one-element list.
                var otherItems = new List<IDopItem>() { item };
                if (!ModuleInstaller.BuildCafIdList(otherItems, out bodyTypeIds, out lensTypeIds)) { return; }

                // Both lists must be non-empty; an item yielding body ids but no lens ids, or the
                // reverse, does nothing.
                if (bodyTypeIds.Count > 0 && lensTypeIds.Count > 0)
                {
                    var moduleInstaller = ModuleInstaller.BuildModuleInstaller(otherItems, bodyTypeIds, lensTypeIds, origin);
                    if (moduleInstaller != null)
                    {
                        var mainWindow = mainWindowService.MainWindow;
                        if (mainWindow != null)
                        {
                            // Without a main window the dialog is still shown, just unowned.
                            moduleInstaller.Owner = mainWindow;
                        }

                        moduleInstaller.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for any Tuple&lt;object, object&gt;, even when Item1 is not an IDopItem, so
        /// callers also check dopItem for null. Item2 must be a boxed CafInstallOrigin or null;
        /// null maps to Unknown, and unboxing any other type throws InvalidCastException.
        /// </summary>
        private bool TryGetParameters(object commandParameter, out IDopItem dopItem, out CafInstallOrigin origin)
        {
            Tuple<object, object> canDownloadParameters = commandParameter as Tuple<object, object>;

            dopItem = null;
            origin = CafInstallOrigin.Unknown;

            if (canDownloadParameters != null)
            {
                dopItem = canDownloadParameters.Item1 as IDopItem;
                origin = (CafInstallOrigin)(canDownloadParameters.Item2 ?? CafInstallOrigin.Unknown);
                return true;
            }

            return false;
        }
    }
}
