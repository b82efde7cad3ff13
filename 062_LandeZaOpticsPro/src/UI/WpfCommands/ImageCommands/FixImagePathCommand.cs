/*
 * Relinks an image to a file the user picks, when the image's file is reported missing or its
 * volume fails validation. The enable check takes its item from the command parameter or from the
 * primary selection, but execution always uses the primary selection. Once the user confirms the
 * file dialog, a progress window is built around a new progression. The relinking then runs on a
 * background task, which takes the item out of the selection first and adds it back when done.
 */
using System;
using System.Globalization;
using LandeZa.OpticsPro.UI.FilmStrip;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility.Services;
using PelveNex.UI;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Properties;
using System.Windows;
using System.Windows.Input;
using PelveNex.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.DataModels.Handlers;
using System.IO;
using LandeZa.OpticsPro.Interfaces.Metadata;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    [ExportModuleType("FixImagePathCommand", typeof(BaseCommand))]
    public class FixImagePathCommand : ImageCommand
    {
        #region Variables

        /// <summary>
        /// Resolved once, when the type is first used, and shared by every instance; both handlers
        /// read the current list and the selection from it.
        /// </summary>
        private static readonly IDopSelectionManager SelectionManager = ServiceLocatorHelperExtension.ServiceLocator().GetModule<IDopSelectionManager>();

        #endregion

        #region Constructor

        public FixImagePathCommand()
        {
        }

        #endregion

        #region Protected Methods(override)

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            IDopInputItem input;
            // A film strip item passed as the parameter takes precedence over the selection when
            // deciding whether the command is available.
            var commandItem = e.Parameter as DopItemViewModel;

            if (commandItem == null)
            {
                input = (SelectionManager.PrimarySelectedItem != null) ? SelectionManager.PrimarySelectedItem as IDopInputItem : null;
            }
            else
            {
                input = commandItem.DopItem as IDopInputItem;
            }
            // All four conditions must hold: the current list is a project list, an input item was
            // found, exactly one item is selected, and the file is reported missing or its volume
            // fails validation.
            e.CanExecute = SelectionManager.CurrentList is IDopProjectList
                   && input != null
                   && SelectionManager.SelectedItems.Count() == 1
                   && (input.CannotProcessReason == CannotProcessReason.FileNotFound
                       || !DopFileSourceHandler.ValidateVolume(input.Source as IDopFileSource));
            // Marks the query as handled so that handlers further along the route do not change
            // the answer.
            e.Handled = true;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IDopInputItem selectedItem = (SelectionManager.PrimarySelectedItem != null) ? SelectionManager.PrimarySelectedItem as IDopInputItem : null;
            IDopProjectList list = SelectionManager.CurrentList as IDopProjectList;
            if (list == null) return;
            if (selectedItem != null && selectedItem.Source is IDopFileSource)
            {
                IDopFileSource fileSource = selectedItem.Source as IDopFileSource;
                string filePath = fileSource.FullPath;
                // The dialog opens when the file is reported missing or the volume check fails,
                // matching the enable check.
                if (selectedItem.CannotProcessReason == CannotProcessReason.FileNotFound
                    || !DopFileSourceHandler.ValidateVolume(fileSource))
                {
                    string directory = Path.GetDirectoryName(filePath);
                    string oldFileName = Path.GetFileName(filePath);

                    // Left empty when the old folder no longer exists, so the dialog is not
                    // pointed at a missing directory.
                    string InitialDirectory = String.Empty;
                    if (Directory.Exists(directory))
                    {
                        InitialDirectory = directory;
                    }
                    string extension = Path.GetExtension(filePath);
                    // For a path ending in ".jpg" the filter becomes ".jpg|*.jpg", so only files
                    // with the original extension are listed.
                    string Filter = extension + "|*" + extension;
                    // FileName is preset to the old file name. Multiselect is on, but only
                    // FileName, the first chosen file, is used below.
                    OpenFileDialog openFile = new OpenFileDialog
                                                  {
                                                      Filter = Filter,
                                                      InitialDirectory = InitialDirectory,
                                                      RestoreDirectory = true,
                                                      Multiselect = true,
                                                      Title = Resources.FixImagePathLabel,
                                                      AddExtension = true,
                                                      FileName = oldFileName
                                                  };

                    DialogResult result = openFile.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        string selectedFileName = openFile.FileName;
                        IGenericProgression progression = new GenericProgression(Resources.FixImagePathLabel, string.Empty, false);
                        // The dialog is built before work starts, so it is subscribed to the start
                        // and finish events before the task can raise them.
                        ProgressionViewModel viewModel = new ProgressionViewModel(progression);
                        progressionDialog = new ProgressDialog(viewModel, System.Windows.Application.Current.MainWindow);
                        FixImagePath(selectedItem, selectedFileName, list, progression);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the progress dialog created by the latest execution; each confirmed fix replaces
        /// it.
        /// </summary>
        private ProgressDialog progressionDialog;

        #endregion

        #region Private Methods

        /// <summary>
        /// On the calling thread, clears the customize context and drops the item from the
        /// selection. On a task, it passes the new path, the project and the progression to the
        /// item's FixItemPath. It then raises a source change on every item that call returns and
        /// finally adds the item back to the selection.
        /// </summary>
        private static void FixImagePath(IDopInputItem selectedItem, string newFilePath, IDopProjectList currentProject, IGenericProgression progression)
        {
            var service = ServiceLocatorHelperExtension.ServiceLocator().GetService<ICustomizeContextService>();
            service.SetEmptyContext();
            SelectionManager.RemoveItemFromSelection(selectedItem, false);
            Task.Factory.StartNew(() =>
                                      {
                                          // The result is cast with as, so if it is not a
                                          // CultureInfo the worker thread keeps its own UI
                                          // culture.
                                          var currentUiCulture = System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(new Func<object>(() => System.Threading.Thread.CurrentThread.CurrentUICulture)) as CultureInfo;
                                          if (currentUiCulture != null)
                                          {
                                              System.Threading.Thread.CurrentThread.CurrentUICulture = currentUiCulture;
                                          }

                                          var list = selectedItem.FixItemPath(newFilePath, currentProject, progression);
                                          foreach (var item in list)
                                          {
                                              item.RaiseSourceChanged();
                                          }
                                          SelectionManager.AddSelectedItem(selectedItem);
                                      });
        }
        #endregion
    }
}
