/*
 * Base view model for a progress dialog over one asynchronous file-system job. The constructor
 * stores the job's monitor, builds a cancel command, sets the title, and calls
 * OperationDoneHandler once with the first group and initialization true. It then subscribes to
 * progress, completion and per-group done notifications, which Cleanup detaches again. Each
 * finished group adds its errors to OperationErrors on the UI thread, and completion refreshes the
 * cancel command, notifies IsFinished and raises OperationCompleted. Derived classes supply the
 * progress text and the error entry type.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime;
using System.Text;

using PelveNex.Interop;
using GalaSoft.MvvmLight;
using PelveNex.DataBinding.Extensions;
using System.Windows;
using PelveNex.IO;
using System.Threading;
using Solvanex.Mvvm.Commands;
using System.Windows.Input;

namespace LandeZa.OpticsPro.IO
{
    public abstract class IOViewModelBase : PelveNex.ViewModel.ViewModelBase
    {
        /// <summary>
        /// This is the job's monitor, and most displayed values are derived from it.
        /// </summary>
        protected readonly FileSystemProcessorAsyncData AsyncData;
        private readonly RelayCommand cancelCommand;
        private string currentDestinationDetails;
        private string currentOperation;
        private string currentSourceDetails;
        private bool hasError;
        private uint progress;
        private string progressDetails;
        private string summary;
        private string title;
        private readonly ObservableCollection<IOErrorViewModelBase> operationErrors = new ObservableCollection<IOErrorViewModelBase>();
        protected IOViewModelBase(FileSystemProcessorAsyncData asyncData, string title)
        {
            AsyncData = asyncData;

            cancelCommand = new RelayCommand(
                (param) =>
                {
                    // Cancel runs on a thread-pool thread, so the thread executing the command
                    // does not wait for it.
                    ThreadPool.QueueUserWorkItem(_ => AsyncData.Cancel());
                },
                (param) => AsyncData.Completed == false);

            HasError = false;

            Title = title;
            // At least one operation group is required, since ElementAt(0) throws otherwise. This
            // virtual call runs before any subscription so derived classes can set their initial
            // text, and with initialization true the base adds no errors.
            OperationDoneHandler(AsyncData.OperationGroups.ElementAt(0), true);

            // ProgressChangedHandler fires when either the percentage or the transferred size
            // changes.
            AsyncData.Subscribe(ProgressChangedHandler, aData => aData.ProgressionPercent,  aData => aData.TransferredOperationsSize);
            AsyncData.Subscribe(CompletedHandler,  aData => aData.Completed);

            // The stub always passes initialization false.
            AsyncData.OperationDone += OperationDoneHandlerStub;
        }

        /// <summary>
        /// Cleanup must be called to detach the handlers attached in the constructor; its lambdas
        /// name the same properties used there.
        /// </summary>
        public override void Cleanup()
        {
            if (AsyncData != null)
            {
                AsyncData.OperationDone -= OperationDoneHandlerStub;

                AsyncData.Unsubscribe(ProgressChangedHandler, aData => aData.ProgressionPercent, aData => aData.TransferredOperationsSize);
                AsyncData.Unsubscribe(CompletedHandler, aData => aData.Completed);
            }

            base.Cleanup();
        }

        public delegate void OperationCompletedHandler();

        public event OperationCompletedHandler OperationCompleted;

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand;
            }
        }
    
        public string CurrentDestinationDetails
        {
            get
            {
                return this.currentDestinationDetails;
            }
            protected set
            {
                this.currentDestinationDetails = value;
                this.RaisePropertyChanged(() => this.CurrentDestinationDetails);
            }
        }

        public string CurrentOperation
        {
            get
            {
                return this.currentOperation;
            }
            protected set
            {
                this.currentOperation = value;
                this.RaisePropertyChanged(() => this.CurrentOperation);
            }
        }

        public string CurrentSourceDetails
        {
            get
            {
                return this.currentSourceDetails;
            }
            protected set
            {
                this.currentSourceDetails = value;
                this.RaisePropertyChanged(() => this.CurrentSourceDetails);
            }
        }

        public bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                // This setter notifies only on an actual change, unlike the other setters, which
                // notify on every assignment.
                if (hasError != value)
                {
                    this.hasError = value;
                    this.RaisePropertyChanged(() => this.HasError);
                }
            }
        }

        public bool IsFinished
        {
            get { return this.AsyncData.Completed; }
            // The assigned value is not stored; setting it only raises a notification so bindings
            // re-read AsyncData.Completed.
            set
            {
                RaisePropertyChanged(() => IsFinished);
            }
        }

        public ObservableCollection<IOErrorViewModelBase> OperationErrors
        {
            get
            {
                return this.operationErrors;
            }
        }

        public uint Progress
        {
            get
            {
                return this.progress;
            }
            protected set
            {
                this.progress = value;
                this.RaisePropertyChanged(() => this.Progress);
            }
        }

        public string ProgressDetails
        {
            get
            {
                return this.progressDetails;
            }
            protected set
            {
                this.progressDetails = value;
                this.RaisePropertyChanged(() => this.ProgressDetails);
            }
        }

        public string Summary
        {
            get
            {
                return this.summary;
            }
            protected set
            {
                this.summary = value;
                this.RaisePropertyChanged(() => this.Summary);
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            protected set
            {
                this.title = value;
                this.RaisePropertyChanged(() => this.Title);
            }
        }

        protected static string TruncatePath(string path, int length)
        {
            StringBuilder sb = new StringBuilder(length + 1);    // Add one for null term.
            // This writes a shortened form of path, fitted to the given length, into sb.
            Shlwapi.PathCompactPathEx(sb, path, length, 0);
            return sb.ToString();
        }

        protected virtual void CompletedHandler(object sender, PropertyChangedEventArgs e)
        {
            // This makes the cancel command re-query CanExecute, which is false once Completed is
            // true.
            cancelCommand.RaiseCanExecuteChanged();

            IsFinished = true;
            // OperationCompleted handlers run here, before any derived override continues with its
            // own updates.
            if (OperationCompleted != null)
            {
                OperationCompleted();
            }
        }

        protected virtual void OperationDoneHandler(OperationGroupBase operationGroup, bool initialization)
        {
            if (initialization == false)
            {
                // Invoke moves the work to the UI dispatcher and blocks the reporting thread until
                // the entries are added, because OperationErrors is bound to the view.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Operations whose error is a NotExecutedException are left out of the list.
                    var errorOperation = operationGroup.Operations.Where(operation => operation.Error != null && !(operation.Error is PelveNex.IO.Exceptions.NotExecutedException));
                    foreach (Operation operation in errorOperation)
                    {
                        // The collection's SyncRoot is locked around each addition, and HasError
                        // turns true with the first entry and never resets here.
                        lock (((System.Collections.ICollection)OperationErrors).SyncRoot)
                        {
                            OperationErrors.Add(CreateIOErrorViewModel(operation));
                            HasError = true;
                        }
                    }
                });
            }
        }

        private void OperationDoneHandlerStub(OperationGroupBase operationGroup)
        {
            OperationDoneHandler(operationGroup, false);
        }

        /// <summary>
        /// Each derived view chooses its error entry type here, such as the delete entry that names
        /// the source file.
        /// </summary>
        protected abstract IOErrorViewModelBase CreateIOErrorViewModel(Operation operation);

        protected string GetRemainingDurationDetails(FileSystemProcessorAsyncData data)
        {
            // This returns an empty string, so text built from it holds only what the caller
            // appends.
            return string.Empty;
        }

        /// <summary>
        /// This is called on every percentage or transferred-size change, and the delete view sets
        /// Progress and ProgressDetails in it.
        /// </summary>
        protected abstract void ProgressChangedHandler(object sender, PropertyChangedEventArgs e);
    }
}
