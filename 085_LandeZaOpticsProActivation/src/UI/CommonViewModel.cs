using GalaSoft.MvvmLight.Messaging;
using PelveNex.ViewModel;
using Solvanex.Mvvm.DialogBox;

namespace LandeZa.OpticsPro.Activation.UI
{
    /// <summary>
    /// Base of the activation dialogs' view models: the busy state while a request runs, the
    /// dialog result, and the messages to the window (<see cref="WindowActivationBase"/>), sent
    /// through the messenger with the view model as token.
    /// </summary>
    public abstract class CommonViewModel : ViewModelBase
    {
        private bool isProcessing;

        /// <summary>
        /// True while a request runs; the windows refuse to close meanwhile.
        /// </summary>
        public bool IsProcessing
        {
            get { return isProcessing; }
            private set
            {
                isProcessing = value;
                RaisePropertyChanged(() => IsProcessing);
            }
        }

        /// <summary>
        /// The result the dialog was closed with, null until then.
        /// </summary>
        public bool? DialogResult { get; private set; }

        public void SetProcessing(bool processing)
        {
            IsProcessing = processing;
        }

        public void CloseDialog(bool? dialogResult)
        {
            DialogResult = dialogResult;
            Messenger.Default.Send(new CloseWindowMessage(dialogResult), this);
        }

        public void ShowMessage(LandeZaDialogMessage message)
        {
            Messenger.Default.Send(message, this);
        }
    }
}
