/*
 * Removes images from the current list after a confirmation dialog. The command parameter chooses
 * the items: a clicked item view model, a string naming a value of the private enum, or nothing
 * for the whole selection. For project lists the items leave the list, and input items whose file
 * is missing are then passed to the input item handler. For other lists each item may veto its
 * removal, the rest are split into file removals and virtual copies, each group is confirmed
 * separately, and deletion runs on a background task. Removal is unavailable while there is no
 * list, the list is an external selection, or an item is exporting.
 */
namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.Lists;
    using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Logger.Extension;

    using PostSharp.Patterns.Contracts;
    using LandeZa.OpticsPro.Properties;
    using LandeZa.OpticsPro.Database.EF;
    using Solvanex.Mvvm.DialogBox;
    using PelveNex.UI;
    using Solvanex.Export.Interfaces.ExportStatus;
    using Solvanex.UI.DialogBox;

    [ExportModuleType("RemoveImageCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RemoveImageCommand : ImageCommand
    {
        #region Storage

        private readonly IExportStatusService exportStatusService;

        private readonly IDopSelectionManager selectionManager;

        private readonly IDopInputItemHandler dopInputItemHandler;

        /// <summary>
        /// Names are matched by Enum.TryParse against a string parameter, so "PrimaryItem" removes
        /// only the primary selection; strings that do not parse fall back to SelectedItems.
        /// </summary>
        private enum RemoveImageCommandType { ViewModel, SelectedItems, PrimaryItem };

        #endregion

        #region Constructors

        [ImportingConstructor]
        public RemoveImageCommand(
            [NotNull] IExportStatusService exportStatusService,
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] IDopInputItemHandler dopInputItemHandler)
        {
            this.exportStatusService = exportStatusService;
            this.selectionManager = selectionManager;
            this.dopInputItemHandler = dopInputItemHandler;
        }

        #endregion

        #region Private methods

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IEnumerable<IDopItem> dopItemsToDelete = null;
            var commandType = this.GetRemoveImageCommandType(e.Parameter);
            switch (commandType)
            {
                case RemoveImageCommandType.ViewModel:
                    var dopItemViewModel = e.Parameter as DopItemViewModel;
                    // A clicked item that is part of the selection removes the whole selection; a
                    // clicked item outside it is removed alone, leaving the selection untouched.
                    if (dopItemViewModel != null && !this.selectionManager.SelectedItems.Contains(dopItemViewModel.DopItem))
                        dopItemsToDelete = new IDopItem[] { dopItemViewModel.DopItem };
                    else
                        dopItemsToDelete = this.selectionManager.SelectedItems.ToArray();
                    break;
                case RemoveImageCommandType.SelectedItems:
                    // ToArray takes a snapshot of the selection as it is now, before any dialog or
                    // removal runs.
                    dopItemsToDelete = this.selectionManager.SelectedItems.ToArray();
                    break;
                case RemoveImageCommandType.PrimaryItem:
                    dopItemsToDelete = new IDopItem[] { this.selectionManager.PrimarySelectedItem };
                    break;
            }

            // Only the project path removes items from the list itself; any other list takes the
            // directory path, where files and virtual copies are deleted.
            if (this.selectionManager.CurrentList is EFDOPProjectList)
            {
                this.RemoveItemsFromProject((this.selectionManager.CurrentList as EFDOPProjectList), dopItemsToDelete);
            }
            else
            {
                this.RemoveItemsFromDirectory((this.selectionManager.CurrentList as IDopDirectoryList), dopItemsToDelete, commandType);
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // External selections never allow removal, and without a current list there is nothing
            // to remove from.
            if (this.selectionManager.CurrentList == null || this.selectionManager.CurrentList is EFDOPExternalSelection)
            {
                e.CanExecute = false;
                return;
            }

            var commandType = this.GetRemoveImageCommandType(e.Parameter);
            switch (commandType)
            {
                case RemoveImageCommandType.ViewModel:
                    // For a clicked item the status comes from its view model; an item with no
                    // export status view model cannot be removed.
                    var exportStatusViewModel = ((DopItemViewModel)e.Parameter).ExportStatusViewModel;
                    e.CanExecute = exportStatusViewModel != null && exportStatusViewModel.Status != BatchStatus.Processing;
                    break;
                case RemoveImageCommandType.SelectedItems:
                    // Any() is needed because All() is true for an empty selection.
                    e.CanExecute = this.selectionManager.SelectedItems.Any() && this.selectionManager.SelectedItems.All(this.IsNotProcessing);
                    break;
                case RemoveImageCommandType.PrimaryItem:
                    e.CanExecute = this.selectionManager.PrimarySelectedItem != null && this.IsNotProcessing(this.selectionManager.PrimarySelectedItem);
                    break;
            }
        }

        /// <summary>
        /// An item counts as busy while its export is InProgress or Waiting; every other status
        /// allows removal.
        /// </summary>
        private bool IsNotProcessing(IDopItem dopItem)
        {
            var statusController = this.exportStatusService.GetController(dopItem);
            return statusController.ExportStatus != ExportStatus.InProgress && statusController.ExportStatus != ExportStatus.Waiting;
        }

        private bool RemoveItemsFromProject(IEditableDopList list, IEnumerable<IDopItem> items)
        {
            // Singular or plural wording is chosen by item count, so one item gets the single-item
            // text; Yes is the default button.
            var result = LandeZaMessageBox.Show(
                items.Count() > 1
                    ? Resources.Project_DeleteMultipleItems_Warning
                    : Resources.Project_DeleteSingleItem_Warning,
                items.Count() > 1
                    ? Resources.RemoveImagesFromProjectTitle
                    : Resources.RemoveImageFromProjectTitle,
                LandeZaMessageBoxButton.YesNo,
                LandeZaMessageBoxImage.Warning,
                LandeZaMessageBoxResult.Yes);

            // Declining leaves the project untouched and returns false.
            if (result != LandeZaMessageBoxResult.Yes)
                return false;

            list.RemoveItems(items);

            // After removal from the list, only input items flagged FileNotFound are passed to
            // DeleteIfNotInProject.
            foreach (var item in items.OfType<IDopInputItem>().Where(i => i.CannotProcessReason == CannotProcessReason.FileNotFound))
            {
                this.dopInputItemHandler.DeleteIfNotInProject(item);
            }

            return true;
        }

        private bool RemoveItemsFromDirectory(IDopDirectoryList list, IEnumerable<IDopItem> items, RemoveImageCommandType removeImageType)
        {
            IList<IDopItem> itemsToRemove = new List<IDopItem>();
            foreach (var item in items)
            {
                // Each item gets its own CancelEventArgs; an item whose ItemDeleting handlers set
                // Cancel is left out of both the file and the virtual copy groups.
                var cancelArgs = new CancelEventArgs();
                item.RaiseItemDeleting(cancelArgs);

                if (!cancelArgs.Cancel)
                    itemsToRemove.Add(item);
            }

            // An item is a file removal when every EFDOPInputItem of its source is also being
            // removed; the rest are virtual copies. Example: a source with an original and one
            // copy, both chosen, gives two file removals; choosing only the copy makes it a
            // virtual copy, since the original stays.
            var dopItemsToRemove = itemsToRemove.Where(item => this.GetDopItemsToRemove(item, itemsToRemove)).ToList();
            var virtualCopiesToRemove = itemsToRemove.Except(dopItemsToRemove).ToList();

            var filesToRemove = new List<IDopItem>();
            // The two groups are confirmed separately, so declining the file prompt still lets
            // confirmed virtual copies be deleted, and the other way round.
            if (dopItemsToRemove.Any())
            {
                var result = LandeZaMessageBox.Show(
                    dopItemsToRemove.Count() > 1
                        ? Resources.FileSystem_DeleteMultipleFiles_Warning
                        : Resources.FileSystem_DeleteSingleFile_Warning,
                    dopItemsToRemove.Count() > 1
                        ? Resources.RemoveImagesTitle
                        : Resources.RemoveImageTitle,
                    LandeZaMessageBoxButton.YesNo,
                    LandeZaMessageBoxImage.Warning,
                    LandeZaMessageBoxResult.Yes);

                if (result == LandeZaMessageBoxResult.Yes)
                    filesToRemove.AddRange(dopItemsToRemove);
            }

            var confirmedVirtualCopies = new List<IDopItem>();
            if (virtualCopiesToRemove.Any())
            {
                var result = LandeZaMessageBox.Show(
                    virtualCopiesToRemove.Count() > 1
                        ? Resources.FileSystem_DeleteMultipleCopies_Warning
                        : Resources.FileSystem_DeleteSingleCopy_Warning,
                    virtualCopiesToRemove.Count() > 1
                        ? Resources.RemoveVirtualCopiesTitle
                        : Resources.RemoveVirtualCopyTitle,
                    LandeZaMessageBoxButton.YesNo,
                    LandeZaMessageBoxImage.Warning,
                    LandeZaMessageBoxResult.Yes);

                if (result == LandeZaMessageBoxResult.Yes)
                    confirmedVirtualCopies.AddRange(virtualCopiesToRemove);
            }

            if (confirmedVirtualCopies.Any() || filesToRemove.Any())
            {
                // Deletion runs in a task started here, so true means the work was scheduled, not
                // that it finished.
                Task.Factory.StartNew(() => this.FinishRemoveItemsFromDirectory(list, filesToRemove, confirmedVirtualCopies));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false, after logging, when the source or its item list is null, which sends that
        /// item to the virtual copy group.
        /// </summary>
        private bool GetDopItemsToRemove(IDopItem item, IList<IDopItem> itemsToRemove)
        {
            var source = item.Source;
            if (source != null)
            {
                var sourceItems = source.Items;
                if (sourceItems != null)
                {
                    return sourceItems.OfType<EFDOPInputItem>().All(itemsToRemove.Contains);
                }

                Log.Helper.Image().Info("Image removing: items referencing the source of the image '{0}' have not found.", item.Name);
            }
            else
                Log.Helper.Image().Info("Image removing: the source image '{0}' has not found.", item.Name);

            return false;
        }

        private void FinishRemoveItemsFromDirectory(IDopDirectoryList list, IEnumerable<IDopItem> filesToRemove, IEnumerable<IDopItem> virtualCopiesToRemove)
        {
            // Virtual copies are deleted first, then file sources; an empty group skips its call.
            if (virtualCopiesToRemove.Any())
            {
                list.DeleteVirtualCopies(virtualCopiesToRemove);
            }

            if (filesToRemove.Any())
            {
                list.DeleteFileSources(filesToRemove);
            }
        }

        private RemoveImageCommandType GetRemoveImageCommandType(object parameter)
        {
            RemoveImageCommandType value;
            // A view model parameter always selects ViewModel; any non-string, including null,
            // selects SelectedItems.
            if (parameter is DopItemViewModel)
                value = RemoveImageCommandType.ViewModel;
            else if (parameter is string)
            {
                if (!Enum.TryParse(parameter.ToString(), out value))
                    value = RemoveImageCommandType.SelectedItems;
            }
            else
                value = RemoveImageCommandType.SelectedItems;

            return value;
        }

        #endregion
    }
}
