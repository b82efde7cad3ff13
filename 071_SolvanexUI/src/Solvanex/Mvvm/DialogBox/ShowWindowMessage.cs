using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    /// Asks the view registered for the sender's token to open a window of type TWindow. The view
    /// calls CreateWindow while the message is being sent, so once Send returns the sender finds
    /// the window's own view model in ViewModel (null when no view handled it).
    /// </summary>
    public class ShowWindowMessage<TWindow> : MessageBase
        where TWindow : Window, new()
    {
        public object ViewModel { get; private set; }

        public TWindow CreateWindow()
        {
            var window = new TWindow();
            ViewModel = window.DataContext;
            return window;
        }
    }
}
