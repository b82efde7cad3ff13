/*
 * Hosts the open-with controls and shows the file dialog that its view model asks for. The
 * Messenger registration is keyed to the current DataContext as the token, so only requests from
 * the bound view model are handled.
 */
namespace LandeZa.OpticsPro.Export.OpenWith.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using LandeZa.OpticsPro.Export.OpenWith.ViewModels;

    using Microsoft.Win32;

    using Solvanex.Mvvm.DialogBox;

    using GalaSoft.MvvmLight.Messaging;

    using Solvanex.UI.Helpers;

    public partial class OpenWithControl : StackPanel
    {
        public OpenWithControl()
        {
            this.InitializeComponent();
            this.DataContextChanged += this.OnDataContextChanged;
        }

        /// <summary>
        /// Registration for the old context is removed before registering for the new one, so a
        /// replaced view model's requests are no longer shown.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                Messenger.Default.Unregister<ShowDialogMessage<OpenFileDialog>>(this, this.ShowOpenDialog);
            }

            if (e.NewValue != null)
            {
                Messenger.Default.Register<ShowDialogMessage<OpenFileDialog>>(this, e.NewValue, this.ShowOpenDialog);
            }
        }

        private void ShowOpenDialog(ShowDialogMessage<OpenFileDialog> message)
        {
            // The dialog is owned by the parent window. A null result counts as acceptance, and
            // the callback receives the chosen file name only then.
            if (message.Instance.ShowDialog(UIHelper.FindParent<Window>(this)).GetValueOrDefault(true))
            {
                message.Execute(message.Instance.FileName);
            }
        }
    }
}
