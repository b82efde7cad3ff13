/*
 * Represents one message box button: it holds the caption, the result the button stands for, and
 * its default and cancel flags. When its command runs, it sends that result through the MvvmLight
 * messenger, using the owning dialog view model as the token.
 */
using System.Windows.Input;
using PelveNex.ViewModel;
using PelveNex.UI;
using Solvanex.Mvvm.Commands;
using GalaSoft.MvvmLight.Messaging;

namespace Solvanex.Mvvm.DialogBox
{
    public class LandeZaMessageBoxButtonViewModel : ViewModelBase
    {
        // CTORs **************************************************************
        public LandeZaMessageBoxButtonViewModel(LandeZaMessageBoxViewModel parentViewModel, string content,
            LandeZaMessageBoxResult result, bool isDefault, LandeZaMessageBoxResult cancelButton)
        {
            this.parentViewModel = parentViewModel;
            Content = content;
            Result = result;
            IsDefault = isDefault;

            // Only the button whose result equals the requested cancel result gets this flag, so a
            // cancel result that is absent from the button set marks no button.
            IsCancel = result == cancelButton;

            this.ButtonCommand = new RelayCommand(this.OnButtonPressed);
        }

        private void OnButtonPressed(object obj)
        {
            // With the parent instance as the token, only recipients registered under that same
            // instance receive the result.
            Messenger.Default.Send(this.Result, this.parentViewModel);
        }

        // Public properties **************************************************
        public string Content { get; private set; }

        public LandeZaMessageBoxResult Result { get; private set; }

        public bool IsDefault { get; private set; }

        public bool IsCancel { get; private set; }


        public ICommand ButtonCommand { get; private set; }

        #region Private fields
        private readonly LandeZaMessageBoxViewModel parentViewModel;
        #endregion
    }
}
