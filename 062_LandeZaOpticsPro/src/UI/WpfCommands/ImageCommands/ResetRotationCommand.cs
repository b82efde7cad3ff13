/*
 * Clears the rotation of images by setting it to ImageRotation.None. A clicked item view model
 * that lies outside the selection is reset alone; in every other case, including when there is no
 * view model parameter, every selected item is reset.
 */
namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType("ResetRotationCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ResetRotationCommand : ImageCommand
    {
        #region Storage

        private readonly IDopSelectionManager selectionManager;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ResetRotationCommand(IDopSelectionManager selectionManager)
        {
            if (selectionManager == null)
            {
                throw new ArgumentNullException("selectionManager");
            }

            this.selectionManager = selectionManager;
        }

        #endregion

        #region Private methods

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var viewModel = e.Parameter as DopItemViewModel;
            // Membership is tested by reference against the selection, so clicking any selected
            // item resets the whole selection; ToArray snapshots the selection before the loop.
            if (viewModel == null || this.selectionManager.SelectedItems.Any(item => viewModel.DopItem == item))
            {
                //clear the rotation for all selected items
                var selectedItems = this.selectionManager.SelectedItems.ToArray();
                foreach (var item in selectedItems)
                {
                    item.Rotation = ImageRotation.None;
                }
            }
            else
            {
                viewModel.DopItem.Rotation = ImageRotation.None;
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when something is primarily selected or any parameter is supplied; with no
            // primary selection, a parameter that is not a view model still enables the command,
            // and Execute then resets the selection, which may be empty.
            e.CanExecute = this.selectionManager.PrimarySelectedItem != null || e.Parameter != null;
        }

        #endregion
    }
}
