using System;
using System.Diagnostics;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Solvanex.Mvvm.DialogBox;

namespace LandeZa.OpticsPro.Activation.UI
{
    /// <summary>
    /// The offline activation window: it shows the file dialogs its view model asks for and opens
    /// the links; what the files hold is up to the activation UI that listens to the view model.
    /// </summary>
    public partial class ManualActivationDialog
    {
        public ManualActivationDialog()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            var viewModel = (ManualActivationDialogViewModel)DataContext;
            viewModel.CancelDialog += (sender, args) => viewModel.CloseDialog(false);
            viewModel.HyperLinkDialog += uri => Process.Start(uri.AbsoluteUri);

            Messenger.Default.Register<ShowDialogMessage<SaveFileDialog>>(this, DataContext, ShowFileDialog);
            Messenger.Default.Register<ShowDialogMessage<OpenFileDialog>>(this, DataContext, ShowFileDialog);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            Messenger.Default.Unregister<ShowDialogMessage<SaveFileDialog>>(this);
            Messenger.Default.Unregister<ShowDialogMessage<OpenFileDialog>>(this);
            ((ManualActivationDialogViewModel)DataContext).Cleanup();
        }

        private void ShowFileDialog<TDialog>(ShowDialogMessage<TDialog> message) where TDialog : FileDialog, new()
        {
            if (message.Instance.ShowDialog(this) == true)
            {
                message.Execute(message.Instance.FileName);
            }
        }
    }
}
