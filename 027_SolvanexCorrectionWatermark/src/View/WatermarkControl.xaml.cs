/*
 * Code-behind for the watermark editor. When its view model asks through the MVVM Light messenger,
 * it shows the open-file dialog. It also keeps the position list from ending up with nothing
 * selected.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;

namespace Solvanex.Correction.Watermark.View
{
    /// <summary>
    /// Interaction logic for WatermarkControl.xaml
    /// </summary>
    public partial class WatermarkControl : UserControl
    {
        public WatermarkControl()
        {
            InitializeComponent();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                Messenger.Default.Unregister<Solvanex.Mvvm.DialogBox.ShowDialogMessage<OpenFileDialog>>(this, ShowOpenDialog);

            // The new DataContext is the registration token, so this control receives only dialog
            // messages sent with that view model as token.
            if (e.NewValue != null)
                Messenger.Default.Register<Solvanex.Mvvm.DialogBox.ShowDialogMessage<OpenFileDialog>>(this, e.NewValue, ShowOpenDialog);
        }

        private void ShowOpenDialog(Solvanex.Mvvm.DialogBox.ShowDialogMessage<OpenFileDialog> message)
        {
            var window = Window.GetWindow(this);
            var result = message.Instance.ShowDialog(window);
            // Any result other than a confirmed dialog passes null as the chosen file name.
            message.Execute((result == true) ? message.Instance.FileName : null);
        }

        private void OnPositionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = sender as ListBox;
            // When a change would leave nothing selected, the item that was just removed is
            // selected again.
            if (list != null && e.AddedItems.Count == 0)
                list.SelectedItem = e.RemovedItems[0];
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<Solvanex.Mvvm.DialogBox.ShowDialogMessage<OpenFileDialog>>(this, ShowOpenDialog);
        }
    }
}
