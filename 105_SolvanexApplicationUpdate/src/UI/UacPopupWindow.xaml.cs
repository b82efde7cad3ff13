/*
 * Closes the popup on its view model's request: the constructor subscribes to close messages
 * tagged with the window's data context, the handler sets the dialog result, and closing
 * unsubscribes.
 */
namespace LandeZa.OpticsPro.UI.UACPopup
{
    using System;
    using GalaSoft.MvvmLight.Messaging;
    using Solvanex.Mvvm.DialogBox;

    /// <summary>
    /// Closes when its view model sends a <see cref="CloseWindowMessage"/>.
    /// </summary>
    public partial class UACPopupWindow
    {
        public UACPopupWindow()
        {
            this.InitializeComponent();
            // The token is the DataContext as it stands right after InitializeComponent.
            Messenger.Default.Register<CloseWindowMessage>(this, this.DataContext, this.HandleCloseMessage);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Messenger.Default.Unregister<CloseWindowMessage>(this, this.HandleCloseMessage);
        }

        private void HandleCloseMessage(CloseWindowMessage message)
        {
            this.DialogResult = message.DialogResult;
        }
    }
}
