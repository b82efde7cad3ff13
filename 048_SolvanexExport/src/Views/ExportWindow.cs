namespace Solvanex.Export.Views
{
    using System;
    using System.Windows;

    using Solvanex.Mvvm.DialogBox;
    using Solvanex.UI.Controls;
    using Solvanex.UI.DialogBox;

    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// Dialog hosting an export plug-in's control; the export service sets its content, size and
    /// title from the plug-in and starts the export when it closes with a true dialog result.
    /// The plug-in's view model (the DataContext) is the messenger token of the close and message
    /// box requests it sends.
    /// </summary>
    public class ExportWindow : DopWindow
    {
        public ExportWindow()
        {
            this.DataContextChanged += this.OnDataContextChanged;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Messenger.Default.Unregister(this);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Messenger.Default.Unregister(this);
            if (e.NewValue != null)
            {
                Messenger.Default.Register<CloseWindowMessage>(this, e.NewValue, this.OnCloseWindow);
                Messenger.Default.Register<LandeZaDialogMessage>(this, e.NewValue, this.OnDialogMessage);
            }
        }

        private void OnCloseWindow(CloseWindowMessage message)
        {
            // Setting the result closes the modal window.
            this.DialogResult = message.DialogResult;
        }

        private void OnDialogMessage(LandeZaDialogMessage message)
        {
            var result = LandeZaMessageBox.Show(this, message.Content, string.IsNullOrEmpty(message.Caption) ? this.Title : message.Caption, message.Button, message.Icon,
                                                message.DefaultResult, message.CancelResult, false, message.OverriddenButtonCaptions);
            message.ProcessCallback(result);
        }
    }
}
