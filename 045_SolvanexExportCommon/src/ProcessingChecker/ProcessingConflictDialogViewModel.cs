/*
 * Holds the state of the conflict dialog and turns the clicked choice into the final resolution.
 * The "same for all" flag starts from the stored ResolveRemainingConflicts setting. ResolveCommand
 * maps the choice, writes the flag back and saves the settings. It then sends a close message with
 * the view model itself as token, which the dialog window uses to close.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Solvanex.Mvvm.Commands;
using Solvanex.Mvvm.DialogBox;
using Solvanex.Export.Common.Properties;
using Solvanex.Export.Interfaces.ProcessingChecker;

namespace Solvanex.Export.Common.ProcessingChecker
{
    internal class ProcessingConflictDialogViewModel
    {
        #region Fields

        private readonly IMessenger messenger;
        private readonly Properties.Settings settings;

        #endregion Fields

        #region Constructors

        public ProcessingConflictDialogViewModel(
            IMessenger messenger,
            Properties.Settings settings)
        {
            if (messenger == null)
            {
                throw new ArgumentNullException("messenger");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.messenger = messenger;
            this.settings = settings;

            // The previous answer to "same for all" becomes the default for the next conflict,
            // since ExecuteResolve saves it.
            this.SameForAll = this.settings.ResolveRemainingConflicts;

            this.ResolveCommand = new RelayCommand<OverwriteResult>(this.ExecuteResolve);
        }

        #endregion Constructors

        #region Properties

        public string Message { get; set; }

        public string NextConflictMessage
        {
            get
            {
                // Two or more remaining conflicts use the counted text, e.g. 3 formats
                // AskForNextConflicts with 3; one, zero or a negative count all use the
                // single-conflict text.
                if (this.RemainingConflictCount > 1)
                {
                    return string.Format(Resources.AskForNextConflicts, this.RemainingConflictCount);
                }
                else
                {
                    return Resources.AskForNextSingleConflict;
                }
            }
        }

        public int RemainingConflictCount { get; set; }

        public bool SameForAll { get; set; }

        public OverwriteResult Resolution { get; set; }

        public ICommand ResolveCommand { get; private set; }

        public string FileName { get; set; }

        #endregion Properties

        #region Methods

        private void ExecuteResolve(OverwriteResult resolution)
        {
            switch (resolution)
            {
                case OverwriteResult.UniqueName:
                    
                    // With SameForAll ticked, a single-file choice is widened to its All form, and
                    // the setting stores the tick state either way; e.g. Overwrite with SameForAll
                    // true gives OverwriteAll and saves true.
                    this.Resolution = this.SameForAll ? OverwriteResult.UniqueNameAll : OverwriteResult.UniqueName;
                    this.settings.ResolveRemainingConflicts = this.SameForAll;
                    
                    break;

                case OverwriteResult.UniqueNameAll:
                    
                    this.Resolution = OverwriteResult.UniqueNameAll;
                    this.settings.ResolveRemainingConflicts = true;
                    
                    break;

                case OverwriteResult.Overwrite:

                    this.Resolution = this.SameForAll ? OverwriteResult.OverwriteAll : OverwriteResult.Overwrite;
                    this.settings.ResolveRemainingConflicts = this.SameForAll;

                    break;

                case OverwriteResult.OverwriteAll:
                    
                    this.Resolution = OverwriteResult.OverwriteAll;
                    this.settings.ResolveRemainingConflicts = true;
                    
                    break;

                default:

                    // Any other value, including Cancel itself, ends as Cancel and leaves the
                    // stored setting unchanged.
                    this.Resolution = OverwriteResult.Cancel;

                    break;
            }          

            // Saving comes before sending because handling the close message closes the dialog.
            this.settings.Save();
            this.messenger.Send(new CloseWindowMessage(true), this);
        }

        #endregion Methods
    }
}
