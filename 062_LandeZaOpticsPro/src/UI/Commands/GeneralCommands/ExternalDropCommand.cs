/*
 * Handles files dropped from outside the application. CanExecute enables the command only when no
 * modal dispatcher loop is running and the drop data holds supported image files. Execute logs the
 * paths and then sends the drop to one of three places, chosen by GetCompatibleCommand: the
 * current editable list, the select-images-from-paths command, or the create-external-selection
 * command. Dropping on the current list goes through DropOnSelectedList, which can run on a
 * background task. It shows a loading status on the film strip, and the isDropping flag guards it
 * against re-entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using Solvanex.UI.Commands;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.Commands.GeneralCommands
{    [ExportModuleType("ExternalDropCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExternalDropCommand : GeneralCommand
    {
        /// <summary>
        /// Supplies the current list in two places: when choosing a destination, and after the
        /// drop, when checking whether the list has changed.
        /// </summary>
        readonly IDopSelectionManager selectionManager;
        readonly BaseCommand dropDataInProjectCommand;
        readonly BaseCommand selectImagesFromPathesCommand;
        readonly BaseCommand createExternalSelectionCommand;
        readonly ICommandDataChecker commandDataChecker;
        /// <summary>
        /// Lazy, so the film strip view model is first resolved through Value inside the dispatched
        /// actions.
        /// </summary>
        readonly Lazy<DopFilmStripViewModel> filmStripViewModel;
        /// <summary>
        /// Set for the whole of DropOnSelectedList. A drop that arrives while it is set is ignored,
        /// not queued.
        /// </summary>
        bool isDropping;

        [ImportingConstructor]
        public ExternalDropCommand(
            [NotNull] IDopSelectionManager selectionManager, [NotNull] Lazy<DopFilmStripViewModel> filmStripViewModel,
            [Import("SelectImagesFromPathesCommand", typeof(BaseCommand))][NotNull] BaseCommand selectImagesFromPathesCommand,
            [Import("CreateExternalSelectionCommand", typeof(BaseCommand))][NotNull] BaseCommand createExternalSelectionCommand,
            [NotNull] ICommandDataChecker commandDataChecker)
        {
            this.selectionManager = selectionManager;
            this.filmStripViewModel = filmStripViewModel;
            this.selectImagesFromPathesCommand = selectImagesFromPathesCommand;
            this.createExternalSelectionCommand = createExternalSelectionCommand;
            this.commandDataChecker = commandDataChecker;
        }

        /// <summary>
        /// A parameter that is not an IDropCommandData reaches the checker as null. Leaving Handled
        /// false lets the routed event keep travelling to other handlers.
        /// </summary>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !ComponentDispatcher.IsThreadModal
                           && commandDataChecker.GetSupportedImageFiles(e.Parameter as IDropCommandData).Any();
            e.Handled = false;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A direct cast, so a parameter of any other type throws InvalidCastException.
            IDropCommandData commandData = (IDropCommandData)e.Parameter;
            IDropData dropData = commandData.ToDropData();
            List<string> filePathes = commandData.ToFiles().ToList();

            // An empty path list logs a single line instead of one line per path.
            if (filePathes.Any())
            {
                filePathes.ForEach(x => Log.Helper.OpticsPro().Debug("--> {0}", x));
            }
            else
            {
                Log.Helper.OpticsPro().Debug("Drop data is null");
            }
            BaseCommand compatibleCommand = GetCompatibleCommand(sender, dropData, commandData, e.Source);

            // CurrentList is read again here. If the chosen command is this one but the current
            // list is no longer editable, none of the branches run.
            IEditableDopList currentEditableList = selectionManager.CurrentList as IEditableDopList;

            if (compatibleCommand == this && currentEditableList != null)
            {
                // On the background path the routed event returns before the drop has finished.
                if (commandData.UseBackgroundThread)
                {
                    Task.Factory.StartNew(() => DropOnSelectedList(currentEditableList, dropData));
                }
                else
                {
                    DropOnSelectedList(currentEditableList, dropData);
                }
            }
            else if (compatibleCommand == selectImagesFromPathesCommand)
            {
                selectImagesFromPathesCommand.Execute(commandData, sender as IInputElement);
            }
            else if (compatibleCommand == createExternalSelectionCommand)
            {
                createExternalSelectionCommand.Execute(commandData, sender as IInputElement);
            }

            // Set in every case, including when no branch ran.
            e.Handled = true;
        }

        /// <summary>
        /// A re-entrant call returns at once. It does not wait for the running drop.
        /// </summary>
        private void DropOnSelectedList(IEditableDopList list, IDropData data)
        {
            if (isDropping)
            {
                return;
            }

            isDropping = true;

            // If the user switches lists during the drop, this handler clears the loading override
            // for the new list. It is unsubscribed in finally.
            CurrentListChangedHandler currentListChangedHandler = (_, __) => 
                DispatcherHelper.Instance.DispatchAsync(() => filmStripViewModel.Value.SetLoadingStatusOverride(null));
            selectionManager.CurrentListChanged += currentListChangedHandler;

            try
            {
                DispatcherHelper.Instance.DispatchAsync(() => filmStripViewModel.Value.SetLoadingStatusOverride(Interfaces.Lists.ListLoadingStatus.Loading));
                // The URI and item count are captured before Drop so the result can be compared
                // afterwards.
                IDopUri initialListUri = list.DopListUri;
                int initialListItemsCount = list.ItemsCount;
                list.Drop(data);
                //If the current list has changed, return immediately
                if (selectionManager.CurrentList == null || selectionManager.CurrentList.DopListUri != initialListUri)
                    return;
                // For example, 10 items before and 13 after dispatches the modules check, while 10
                // and 10 does not.
                if (initialListItemsCount != selectionManager.CurrentList.ItemsCount)
                {
                    DispatcherHelper.Instance.DispatchAsync(() => filmStripViewModel.Value.OpenModulesDownloadWindowIfRequired());
                }
            }
            finally
            {
                // Runs after success, early return or exception, so the next drop is accepted and
                // the Loading status is cleared.
                isDropping = false;
                selectionManager.CurrentListChanged -= currentListChangedHandler;
                DispatcherHelper.Instance.DispatchAsync(() => filmStripViewModel.Value.SetLoadingStatusOverride(null));
            }
        }

        /// <summary>
        /// Checks in priority order. The list itself wins when it is editable, the drop happened on
        /// the element that owns the handler (source equals sender), and it accepts the data. Next
        /// comes select-images, if it can execute. Otherwise create-external-selection is returned,
        /// so the result is never null.
        /// </summary>
        private BaseCommand GetCompatibleCommand(object sender, IDropData dropData, IDropCommandData commandData, object source)
        {
            IEditableDopList editableList = selectionManager.CurrentList as IEditableDopList;

            if (editableList != null && source == sender && editableList.CanDrop(dropData))
            {
                return this;
            }

            if (selectImagesFromPathesCommand.CanExecute(commandData, sender as IInputElement))
            {
                return selectImagesFromPathesCommand;
            }

            return createExternalSelectionCommand;
        }
    }
}
