using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.DialogBox;

namespace LandeZa.OpticsPro.Activation.UI
{
    /// <summary>
    /// Base of the activation windows: it shows the messages and closes on the requests that its
    /// view model (the DataContext, used as messenger token) sends.
    /// </summary>
    public class WindowActivationBase : Window
    {
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Messenger.Default.Register<CloseWindowMessage>(this, DataContext, OnCloseWindow);
            Messenger.Default.Register<LandeZaDialogMessage>(this, DataContext, OnDialogMessage);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            Messenger.Default.Unregister<CloseWindowMessage>(this, OnCloseWindow);
            Messenger.Default.Unregister<LandeZaDialogMessage>(this, OnDialogMessage);
        }

        private void OnCloseWindow(CloseWindowMessage message)
        {
            try
            {
                // Setting the result closes a modal window.
                DialogResult = message.DialogResult;
            }
            catch (InvalidOperationException)
            {
                // Not shown as a dialog.
                Close();
            }
        }

        private void OnDialogMessage(LandeZaDialogMessage message)
        {
            var result = LandeZaMessageBox.Show(this, message.Content, string.IsNullOrEmpty(message.Caption) ? Title : message.Caption, message.Button, message.Icon,
                                                message.DefaultResult, message.CancelResult, false, message.OverriddenButtonCaptions);
            message.ProcessCallback(result);
        }
    }
}
