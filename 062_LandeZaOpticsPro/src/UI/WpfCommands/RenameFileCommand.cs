/*
 * F2 command that puts the film strip entry of the one selected item into edit mode. It can run
 * only when exactly one item is selected, a primary item exists and that item is not processing.
 */
using System;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.DopCommon;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

using Solvanex.UI.Commands;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands
{
    /// <summary>
    /// Class RenameFileCommand.
    /// </summary>
    [ExportModuleType("RenameFileCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RenameFileCommand : BaseCommand
    {

        #region Fields

        /// <summary>
        /// Supplies the primary item and the selection count that CanExecute checks.
        /// </summary>
        private readonly IDopSelectionManager selectionManager;
        /// <summary>
        /// Maps the primary item to its film strip entry so that entry can switch into edit mode.
        /// </summary>
        private readonly DopFilmStripViewModel filmStripViewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameFileCommand" /> class.
        /// </summary>
        /// <param name="selectionManager">The selection manager.</param>
        /// <param name="filmStripViewModel">The film strip view model.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        [ImportingConstructor]
        public RenameFileCommand(IDopSelectionManager selectionManager, DopFilmStripViewModel filmStripViewModel)
            : base(Key.F2)
        {
            // Both dependencies are required. Missing ones fail when the part is built, not later
            // when the command runs.
            if (selectionManager == null)
            {
                throw new ArgumentNullException("selectionManager");
            }

            if (filmStripViewModel == null)
            {
                throw new ArgumentNullException("filmStripViewModel");
            }

            this.selectionManager = selectionManager;
            this.filmStripViewModel = filmStripViewModel;
        }

        #endregion

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;

            var primary = selectionManager.PrimarySelectedItem;
            // Count() enumerates the whole selection. For example, two selected items, or a
            // primary item whose status is Processing, leave canExecute false.
            if (primary != null && selectionManager.SelectedItems.Count() == 1 && primary.ProcessingStatus != BatchStatus.Processing)
            {
                canExecute = true;
            }

            e.CanExecute = canExecute;
            // Marking the event handled stops the routed CanExecute query here, so no other
            // handler further along the route decides the result.
            e.Handled = true;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // PrimarySelectedItem is read again when the command runs. If FindItem returns null,
            // the command does nothing.
            var viewModel = filmStripViewModel.FindItem(selectionManager.PrimarySelectedItem);
            if (viewModel != null)
            {
                viewModel.IsInEditMode = true;
            }
        }
    }
}
