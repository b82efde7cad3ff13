/*
 * Tracks progress while a project is created from a fixed number of files. The caller calls
 * IncrementProgress once per file, and each step raises change notifications for CurrentFile,
 * Progress and IsFinished together. The cancel command can run until the last file is counted;
 * running it fires CreationCancelled so the owner can stop the work. Cleanup drops every handler
 * of that event.
 */
#region Using Directives

using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Solvanex.Mvvm.Commands;
using PelveNex.ViewModel;

#endregion

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel {
    internal class CreateProjectViewModel : ViewModelBase {
        private readonly RelayCommand cancelCommand;
        private uint currentFile;
        internal event Action CreationCancelled;

        public CreateProjectViewModel(uint filesCount) {
            // A zero count is rejected because Progress divides by it and IsFinished would be true
            // before any work was done.
            if (filesCount == 0) {
                throw new ArgumentException("Files count must be greater than 0");
            }

            FilesCount = filesCount;
            CurrentFile = 0;
            cancelCommand = new RelayCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
        }

        public ICommand CancelCommand {
            get { return cancelCommand; }
        }

        public uint CurrentFile {
            get {
                return currentFile;
            }

            private set {
                currentFile = value;
                RaisePropertiesChanged(() => CurrentFile, () => Progress, () => IsFinished);
            }
        }

        public bool IsFinished {
            get { return CurrentFile == FilesCount; }
        }

        public double Progress {
            // Gives a fraction from 0 to 1; for example, 3 of 4 files gives 0.75.
            get { return (double)CurrentFile / FilesCount; }
        }

        private uint FilesCount { get; set; }

        public void IncrementProgress() {
            // Keeps CurrentFile from going past FilesCount; with 4 files, a fifth call throws.
            if (CurrentFile >= FilesCount) {
                throw new InvalidOperationException("Current file can't be greater than files count");
            }

            ++CurrentFile;
        }

        public override void Cleanup() {
            CreationCancelled = null;
            base.Cleanup();
        }

        /// <summary>
        /// Cancelling is allowed only until every file has been counted.
        /// </summary>
        private bool CanExecuteCancelCommand(object parameter) {
            return !IsFinished;
        }

        private void ExecuteCancelCommand(object parameter) {
            Action handler = CreationCancelled;
            if (handler != null) {
                handler();
            }
        }
    }
}
