/*
 * Handles a drop command: when the parameter carries drop data that the current editable list
 * accepts and the event was raised on the handler's own element, the data is dropped into that
 * list; otherwise the command is forwarded to the project drop command if one is registered.
 * CanExecute applies the same checks in the same order. The drop may run on a thread pool thread,
 * showing a loading status in the film strip while it runs.
 */
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces.Lists;
using System.Threading;
using PelveNex.Helpers;
using System.Windows.Threading;
using PelveNex.Threading;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType(CommandsName.ExternalDropCommand, typeof(BaseCommand))]
    public class ExternalDropCommand : GeneralCommand
    {
        #region fields

        /// <summary>
        /// Set for the whole drop; a drop arriving meanwhile is ignored, not queued.
        /// </summary>
        bool isDropping;

        readonly IDopSelectionManager selectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();
        /// <summary>
        /// May be null; both handlers check it before forwarding.
        /// </summary>
        readonly BaseCommand externalDropOnProjectCommand = Services.Helper.ServiceLocator().TryGetModule<BaseCommand>(CommandsName.ExternalDropOnProjectCommand);

        #endregion fields

        #region GeneralCommand implementation

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var data = e.Parameter as IDropCommandData;
            if (data == null)
            {
                return;
            }

            var list = this.selectionManager.CurrentList as IEditableDopList;
            if (list != null)
            {
                WaitCallback runner = null;

                // Converted once, so CanDrop checks the same value that Drop receives.
                var dropData = list.ConvertDropData(data.DataObject);
                // Requiring e.Source == sender limits the list drop to events raised on the bound
                // element itself; other events fall through to the project drop.
                if (e.Source == sender && list.CanDrop(dropData))
                {
                    if (data.UseBackgroundThread)
                    {
                        if(runner == null)
                        {
                            runner = delegate
                            {
                                DropOnSelectedList(list, dropData);
                            };

                        }

                        // Returns at once, so e.Handled is set before the drop finishes.
                        ThreadPool.QueueUserWorkItem(runner);
                    }
                    else
                    {
                        DropOnSelectedList(list, dropData);
                    }
                    e.Handled = true;
                    return;
                }
            }

            // Reached when there is no editable list, the list rejects the data, or the source
            // differs.
            if (this.externalDropOnProjectCommand != null)
            {
                this.externalDropOnProjectCommand.Execute(e.Parameter, sender as IInputElement);
                e.Handled = true;
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = e.Parameter as IDropCommandData;
            if (data == null)
            {
                e.CanExecute = false;
                // Marked handled so no other handler enables the command without drop data.
                e.Handled = true;
                return;
            }

            var list = this.selectionManager.CurrentList as IEditableDopList;
            if (list != null)
            {
                var dropData = list.ConvertDropData(data.DataObject);
                if (e.Source == sender && list.CanDrop(dropData))
                {
                    e.CanExecute = true;
                    e.Handled = true;
                    return;
                }
            }

            if (this.externalDropOnProjectCommand != null)
            {
                // If no project command exists, e is left unhandled with its default CanExecute.
                e.CanExecute = this.externalDropOnProjectCommand.CanExecute(e.Parameter, sender as IInputElement);
                e.Handled = true;
            }
        }

        #endregion GeneralCommand implementation

        #region private

        void DropOnSelectedList(IEditableDopList list, IDropData data)
        {
            if (this.isDropping)
            {
                return;
            }
            this.isDropping = true;

            // If the current list changes during the drop, the loading status is cleared at once
            // instead of staying on the new list.
            CurrentListChangedHandler onCurrentListChangedHandler = (s, args) =>
                {
                    DispatcherHelper.DispatchAsync(() => MainWindow.MainWin.FilmStripModel.SetLoadingStatusOverride(null));
                };
            this.selectionManager.CurrentListChanged += onCurrentListChangedHandler;
            try
            {
                // UI updates go through the dispatcher because this may run on a thread pool
                // thread.
                DispatcherHelper.DispatchAsync(() => MainWindow.MainWin.FilmStripModel.SetLoadingStatusOverride(ListLoadingStatus.LoadingFiles));
                // This uses the list argument rather than CurrentList, which may have become null
                // since the caller checked it.
                var currListUri = list.DopListUri;
                // The count is compared after Drop only if the same list, by uri, is still
                // current; a change then opens the modules download window if required.
                var itemsCount = list.ItemsCount;
                list.Drop(data);
                if (this.selectionManager.CurrentList != null && this.selectionManager.CurrentList.DopListUri == currListUri)
                {
                    if (itemsCount != this.selectionManager.CurrentList.ItemsCount)
                    {
                        DispatcherHelper.DispatchAsync(() => MainWindow.MainWin.FilmStripModel.OpenModulesDownloadWindowIfRequired());
                    }
                }
            }
            finally
            {
                // Done in finally so a throwing Drop still resets the flag, unhooks the handler
                // and clears the status; the exception itself propagates.
                this.isDropping = false;
                this.selectionManager.CurrentListChanged -= onCurrentListChangedHandler;
                DispatcherHelper.DispatchAsync(() => MainWindow.MainWin.FilmStripModel.SetLoadingStatusOverride(null));
            }
        }

        #endregion private
    }
}
