/*
 * Watches the editing service for new file operations and gives the user feedback on them.
 * InitService subscribes the static handler to NewEditingOperation and CloseService removes it
 * again, so the two calls belong together. Move, copy and delete operations get a modal progress
 * window whose view model follows the operation. Folder creation, folder rename and file rename
 * instead get a completion callback that shows a warning box if the first operation failed. The
 * static Enabled flag and a per-operation silent flag suppress all of this.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using LandeZa.OpticsPro.Properties;
using Solvanex.UI.DialogBox;
using PelveNex.UI;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.IO;
using PelveNex.IO.Exceptions;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.IO
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    public class IONotificationService : IService
    {
        /// <summary>
        /// Static and shared by every caller. Turning it off stops progress windows and error boxes
        /// for all operations raised afterwards, not for ones already showing.
        /// </summary>
        public static bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        /// <summary>
        /// Always reports that the service may be closed.
        /// </summary>
        public bool CanCloseService()
        {
            return true;
        }
        public void CloseService()
        {
            // The located service is cast to the concrete EditingService to reach its event.
            // Unsubscribing here stops the static handler from reacting after the service is
            // closed.
            var editingService =
                (EditingService)PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<Interfaces.IEditingService>();
            editingService.NewEditingOperation -= NewEditingOperationHandler;
        }
        public void InitService()
        {
            var editingService =
                (EditingService)PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<Interfaces.IEditingService>();
            // Each call adds another subscription, so every InitService should be matched by one
            // CloseService.
            editingService.NewEditingOperation += NewEditingOperationHandler;
        }
        private static void CreateEditingOperationView(IOViewModelBase viewModel)
        {
            // The work is queued to the thread pool so the thread raising the event returns at
            // once. That pool thread then waits inside DispatchSync until the modal dialog closes.
            ThreadPool.QueueUserWorkItem(o =>
            {
                DispatcherHelper.Instance.DispatchSync(() =>
                {
                    try
                    {
                        // The window is owned by the main window and centred on it, and its
                        // DataContext is the view model tracking the operation.
                        var windowToShow = new IOProgressWindow() { DataContext = viewModel, Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                        // Subscribed before ShowDialog so completion is seen while the dialog is
                        // open. The window closes itself only when there were no errors; otherwise
                        // it stays open so the user can read them and close it.
                        viewModel.OperationCompleted += () =>
                        {
                            if (!viewModel.OperationErrors.Any())
                            {
                                // BeginInvoke queues the close on the dispatcher instead of
                                // closing inside the completion event.
                                Application.Current.Dispatcher.BeginInvoke(new Action(windowToShow.Close));
                            }
                        };
                        windowToShow.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        // Failures while building or showing the window are logged, not rethrown,
                        // since nothing above this pool-thread work item would catch them.
                        Log.Helper.Editing().Error(ex, () => "IOProgressService - CreateEditingOperationView threw an exception");
                    }
                });   
            });
        }
        private static void NewEditingOperationHandler(FileSystemProcessorAsyncData operationMonitor, FileSystemProcessor processor, OperationType operationType, bool silent)
        {
            // Nothing is shown when notifications are disabled globally or the operation asked to
            // be silent.
            if (!Enabled || silent)
                return;
            Log.Helper.Editing().Trace(() => "IOProgressService - NewEditingOperationHandler");
            if (operationMonitor != null)
            {
                Log.Helper.Editing().Trace(() => string.Format("IOProgressService - oprationType = {0}", operationType));
                // Operation types not listed below get no UI at all.
                switch (operationType)
                {
                    case OperationType.MoveFile:
                    case OperationType.MoveFiles:
                        CreateEditingOperationView(new MoveFilesViewModel(operationMonitor));
                        break;

                    case OperationType.CopyFile:
                    case OperationType.CopyFiles:
                        CreateEditingOperationView(new CopyFilesViewModel(operationMonitor));
                        break;

                    case OperationType.DeleteFile:
                    case OperationType.DeleteFiles:
                        CreateEditingOperationView(new DeleteFilesViewModel(operationMonitor));
                        break;

                    case OperationType.CreateFolder:
                        // Creating a folder gets no progress window. The callback runs when the
                        // processor completes and reports only the first operation of the first
                        // group.
                        processor.ProcessCompleted +=
                            o =>
                            {
                                if (o.HasError)
                                {
                                    var e = o.OperationGroups.ElementAt(0).Operations.ElementAt(0).Error;
                                    // The default message is the generic failure text, a newline
                                    // and the exception's own message; the specific exception
                                    // types below replace it entirely.
                                    var errorMessage =
                                        string.Format("{0}\n{1}",
                                            Resources.EditingError_GenericCreateFailed,
                                            e.Message);

                                    if (e is UnauthorizedAccessException)
                                        errorMessage = Resources.Editing_CreateFolderFailedNoPermission;

                                    ShowErrorMessageBox(errorMessage);
                                }
                            };
                        break;
                    case OperationType.RenameFolder:
                        processor.ProcessCompleted +=
                            o =>
                            {
                                if (o.HasError)
                                {
                                    var e = o.OperationGroups.ElementAt(0).Operations.ElementAt(0).Error;
                                    var errorMessage =
                                        string.Format("{0}\n{1}",
                                            Resources.EditingError_GenericRenameFolderFailed,
                                            e.Message);

                                    if (e is UnauthorizedAccessException)
                                        errorMessage = Resources.Editing_RenameFolderFailedNoPermission;
                                    else if (e is InvalidFolderPathException)
                                    {
                                        // The second line lists the characters forbidden in folder
                                        // names so the user can see what to remove.
                                        errorMessage = string.Format("{0}\n{1}", Resources.EditingError_RenameInvalidCharacters, "\\ / : * ? \" < > |");
                                    }
                                    else if (e is DirectoryAlreadyExistsException)
                                    {
                                        errorMessage = Resources.EditingError_FolderAlreadyExists;
                                    }

                                    ShowErrorMessageBox(errorMessage);
                                }
                            };
                        break;
                    case OperationType.RenameFile:
                        processor.ProcessCompleted +=
                            o =>
                            {
                                if (o.HasError)
                                {
                                    var e = o.OperationGroups.ElementAt(0).Operations.ElementAt(0).Error;
                                    var errorMessage =
                                        string.Format("{0}\n{1}", Resources.EditingError_GenericRenameFileFailed,
                                            e.Message);

                                    // An existing target file takes precedence over path length.
                                    // Any other error keeps the generic text plus the exception
                                    // message.
                                    if (e is FileAlreadyExistException)
                                        errorMessage = Resources.EditingError_FileAlreadyExists;
                                    // Also handle the case when path is too long and detected by the OS, not by LandeZa code
                                    else if (e is FilePathTooLongException || e is PathTooLongException)
                                        errorMessage = Resources.EditingError_FileNameTooLong;

                                    ShowErrorMessageBox(errorMessage);
                                }
                            };
                        break;
                }
            }
            else
            {
                // Without a monitor nothing can be tracked, so the operation is only logged.
                Log.Helper.Editing().Warn(() => "IOProgressService - oprationMonitor is null");
            }
        }

        private static void ShowErrorMessageBox(string errorMessage)
        {
            // Shown as a warning with a single OK button under the localized Error caption.
            LandeZaMessageBox.Show(errorMessage,
                               Resources.Error,
                               PelveNex.UI.LandeZaMessageBoxButton.Ok,
                               PelveNex.UI.LandeZaMessageBoxImage.Warning,
                               PelveNex.UI.LandeZaMessageBoxResult.Ok);
        }


        /// <summary>
        /// Starts true, so notifications are on until something sets Enabled to false.
        /// </summary>
        private static bool enabled = true;
    }
}
