/*
 * Hosts the export settings view and opens the rename dialog when its data context sends a request
 * through the messenger, passing the entered name, or null on cancel, back to that request's
 * callback. It also tracks mouse presses on list items, so that a click does not make the
 * surrounding panel scroll.
 */
namespace FileExport.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Solvanex.Mvvm.DialogBox;

    using PelveNex.UI.UI.Controls;

    using LandeZa.OpticsPro.Interfaces.MainWindow;

    using GalaSoft.MvvmLight.Messaging;

    public partial class FileExportControl : UserControl
    {
        /// <summary>
        /// True between PreviewMouseDown and PreviewMouseUp on an item, which is the only time
        /// bring-into-view requests are suppressed.
        /// </summary>
        private bool isMousePressed;

        public FileExportControl()
        {
            InitializeComponent();
            this.DataContextChanged += this.OnDataContextChanged;
        }

        // Overrides the default behaviour of RequestBringIntoViewEvent in order to prevent a weird
        // vertical scrolling that occurs in StackPanel when the list item that contains a CheckBox or a Text
        // is clicked.
        private void OutputSettingsItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (this.isMousePressed)
            {
                e.Handled = true;
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Registration uses the data context as the token, matching the view model's
            // Send(message, this), so each view only shows dialogs for its own view model; the old
            // registration is removed first.
            if (e.OldValue != null)
            {
                Messenger.Default.Unregister<SaveAsDialogMessage>(this, this.ShowSaveAsMessageBox);
            }

            if (e.NewValue != null)
            {
                Messenger.Default.Register<SaveAsDialogMessage>(this, e.NewValue, this.ShowSaveAsMessageBox);
            }
        }

        private void ShowSaveAsMessageBox(SaveAsDialogMessage message)
        {
            SaveAsDialogBox renameDialog = new SaveAsDialogBox(message.Title, message.AcceptButtonLabel, message.InitialValue, message.ForbiddenValues);
            // The dialog is owned by the parent window when there is one, and otherwise by the
            // main window's top-most window.
            if (this.Parent is Window window)
            {
                renameDialog.Owner = window;
            }
            else
            {
                renameDialog.Owner = LandeZa.OpticsPro.Interfaces.MainWindow.MainWindowServiceExtension.MainWindow(PelveNex.Extensibility.Services.Helper).TopMostWindow;
            }

            bool isOk = renameDialog.ShowDialog() ?? false;
            // Cancelling or closing the dialog passes null, which the callback treats as no
            // change.
            message.ProcessCallback(isOk ? renameDialog.SaveAsName : null);
        }

        private void OutputSettingsItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.isMousePressed = true;
        }

        private void OutputSettingsItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.isMousePressed = false;
        }
    }
}
