/*
 * Lets the user relink a project image whose file is missing by picking a replacement file.
 * CanExecuteRoutedEvent enables it only for a single selected input item in a project list that is
 * flagged FileNotFound or whose source reports itself unavailable. ExecutedRoutedEvent shows an
 * open-file dialog on the UI thread. It then starts a background task that opens a progress window
 * and calls FixImagePath, which hands the relink to the input item handler. During the relink the
 * item is dropped from the selection and the customize context is emptied. Once FixImagePath runs,
 * the item is re-selected on the dispatcher whether or not the relink succeeded.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using LandeZa.OpticsPro.DopCommon.Progression;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Progression;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.Commands.ImageCommands;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.UI.WpfCommands.ImageCommands;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PelveNex.Helpers;

namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{
    [ExportModuleType(nameof(FixImagePathCommand), typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FixImagePathCommand : ImageCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly ICustomizeContextService customizeContextService;
        private readonly IProgressionWindowService progressionWindowService;
        private readonly IProgressionWindowOptions fixImagePathOptions;
        private readonly IProgressionFormatter fixImagePathFormatter;
        private readonly IDopInputItemHandler dopInputItemHandler;

        [ImportingConstructor]
        public FixImagePathCommand(
            IDopSelectionManager selectionManager, 
            ICustomizeContextService customizeContextService,
            IProgressionWindowService progressionWindowService,
            IDopInputItemHandler dopInputItemHandler)
        {
            if (selectionManager == null)
            {
                throw new ArgumentNullException(nameof(selectionManager));
            }

            if (customizeContextService == null)
            {
                throw new ArgumentNullException(nameof(customizeContextService));
            }

            if (progressionWindowService == null)
            {
                throw new ArgumentNullException(nameof(progressionWindowService));
            }

            if (dopInputItemHandler == null)
            {
                throw new ArgumentNullException(nameof(dopInputItemHandler));
            }

            this.selectionManager = selectionManager;
            this.customizeContextService = customizeContextService;
            this.progressionWindowService = progressionWindowService;
            // Options and formatter for the progress window are created once here and reused by
            // every run of this shared instance.
            this.fixImagePathOptions = new FixImagePathWindowOptions();
            this.fixImagePathFormatter = new FixImagePathDescription();
            this.dopInputItemHandler = dopInputItemHandler;
        }
        
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // A film-strip item passed as the parameter takes precedence; otherwise the primary
            // selection is checked.
            IDopInputItem selectedItem = (e.Parameter as DopItemViewModel)?.DopItem as IDopInputItem;
            if (selectedItem == null)
            {
                selectedItem = selectionManager.PrimarySelectedItem as IDopInputItem;
            }

            // A null CannotProcessReason counts as Undefined, so only the availability test can
            // enable the command for such an item.
            e.CanExecute = selectionManager.CurrentList is IDopProjectList
                           && selectedItem != null
                           && (selectionManager.SelectedItems.Count() == 1)
                           && ((selectedItem.CannotProcessReason ?? CannotProcessReason.Undefined).HasFlag(CannotProcessReason.FileNotFound)
                               || !selectedItem.Source.IsAvailable);
            // Marking the event handled stops it from routing further once this command has
            // decided.
            e.Handled = true;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike CanExecute, the parameter is ignored here and the primary selection is always
            // the item relinked.
            IDopInputItem selectedItem = 
                selectionManager.PrimarySelectedItem is IDopInputItem 
                ? selectionManager.PrimarySelectedItem as IDopInputItem
                : null;

            IDopProjectList currentProject = selectionManager.CurrentList as IDopProjectList;
            if (currentProject == null)
            {
                return;
            }

            // Only file-backed sources can be relinked; any other source type ends the command
            // with no dialog.
            if (selectedItem?.Source is IDopFileSource)
            {
                IDopFileSource selectedFileSource = selectedItem.Source as IDopFileSource;
                string previousFilePath = selectedFileSource.FullPath;

                // As in CanExecute, an item flagged FileNotFound is relinked even if its source
                // still reports itself available.
                if ((selectedItem.CannotProcessReason ?? CannotProcessReason.Undefined).HasFlag(CannotProcessReason.FileNotFound)
                    || !selectedFileSource.IsAvailable)
                {
                    string directory = Path.GetDirectoryName(previousFilePath);
                    string fileName = Path.GetFileName(previousFilePath);
                    string initialDirectory = string.Empty;
                    // The dialog starts in the old folder only if that folder still exists;
                    // otherwise InitialDirectory is left empty.
                    if (Directory.Exists(directory))
                    {
                        initialDirectory = directory;
                    }
                    string extension = Path.GetExtension(previousFilePath);
                    // For a path ending in a.jpg the extension is .jpg and the filter becomes
                    // ".jpg|*.jpg", so files with the same extension are offered and the old file
                    // name is prefilled.
                    string filter = extension + @"|*" + extension;
                    OpenFileDialog openFileDialog = new OpenFileDialog
                    {
                        Filter = filter,
                        InitialDirectory = initialDirectory,
                        RestoreDirectory = true,
                        Multiselect = true,
                        Title = Resources.FixImagePathLabel,
                        AddExtension = true,
                        FileName = fileName
                    };

                    DialogResult result = openFileDialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // Only FileName is read, so the first chosen file is the one relinked.
                        string newFilePath = openFileDialog.FileName;
                        // Progress runs from 0 to 100 and is shared between the progress window
                        // and the handler doing the relink.
                        Progression progression = new Progression(0.0, 100.0, true);

                        // The relink runs off the UI thread so the progress window stays
                        // responsive; for that reason the error message box is dispatched back to
                        // the UI thread.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                progressionWindowService.ShowProgessionDialog(
                                    progression,
                                    null,
                                    fixImagePathOptions,
                                    fixImagePathFormatter);

                                FixImagePath(selectedItem, newFilePath, currentProject, progression);
                            }
                            catch (Exception ex)
                            {
                                // An error lets the user close the progress window.
                                progression.Error = ex;
                                DispatcherHelper.Instance.DispatchAsync(() => { MessageBox.Show(ex.Message, Resources.FixImagePathLabel); });
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the background task started by ExecutedRoutedEvent. The context is emptied and
        /// the item deselected before the handler runs. The finally block queues its re-selection
        /// on the dispatcher, so re-selection happens even when FixItemPath throws, and the
        /// exception still reaches the caller's catch.
        /// </summary>
        private void FixImagePath(
            IDopInputItem selectedItem, 
            string newFilePath, 
            IDopProjectList currentProject,
            Progression progression)
        {
            customizeContextService.SetEmptyContext();
            selectionManager.RemoveItemFromSelection(selectedItem);
            try
            {
                var items = this.dopInputItemHandler.FixItemPath(selectedItem, newFilePath, currentProject, progression);
                // Every item the handler returns, except EFDOPItem instances, is told that its
                // source changed.
                foreach (var item in items)
                {
                    if (!(item is LandeZa.OpticsPro.Database.EF.EFDOPItem))
                        item.RaiseSourceChanged();
                }
            }
            finally
            {
                DispatcherHelper.Instance.DispatchAsync(() => selectionManager.AddItemToSelection(selectedItem));
            }
        }
    }
}
