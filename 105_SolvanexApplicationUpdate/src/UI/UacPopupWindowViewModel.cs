/*
 * Backs the UAC popup. It picks a background image by UI language, for example UACPopup-fr.png for
 * French. Closing sends a CloseWindowMessage on the MVVM Light messenger with this view model as
 * the token, so only recipients registered with that token receive it.
 */
namespace Solvanex.ApplicationUpdate.UI
{
    using System.Threading;
    using System.Windows.Input;
    using Solvanex.Mvvm.DialogBox;
    using PelveNex.ViewModel;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;

    public class UacPopupWindowViewModel : ViewModelBase
    {
        private readonly ICommand closeCommand;

        public UacPopupWindowViewModel()
        {
            this.BackgroundPath = $"pack://application:,,,/Dop.ApplicationUpdate;component/UI/UACPopup-{Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName}.png";
            this.closeCommand = new RelayCommand<object>(this.CloseDialog);
        }

        public string BackgroundPath { get; }

        public ICommand CloseCommand => this.closeCommand;

        private void CloseDialog(object data)
        {
            Messenger.Default.Send(new CloseWindowMessage(true), this);
        }
    }
}
