/*
 * Code-behind for a progress window that closes itself when its view model sends a
 * CloseWindowMessage through the default MVVM Light messenger, with the data context as the
 * message token. The messenger registration follows each data context change. Closing the window
 * unhooks everything and calls Cleanup on the view model. The Closing handler keeps the window
 * open until a dialog result is set or the progression has failed.
 */
namespace LandeZa.OpticsPro.DopCommon.Progression {
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Solvanex.Mvvm.DialogBox;
    using Solvanex.UI.Log;
    using PelveNex.Logger.Extension;
    using PelveNex.ViewModel;

    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog {

        public ProgressDialog() {            
            // Hooked before InitializeComponent so that a data context assigned while the XAML
            // loads also gets registered.
            DataContextChanged += OnDataContextChanged;
            Closed += OnClosed;
            InitializeComponent();
        }

        private void OnClosed(object sender, EventArgs eventArgs) {
            Closed           -= OnClosed;
            DataContextChanged -= OnDataContextChanged;
            UnregisterEvents();
            if (DataContext != null) {
                ((ViewModelBase)DataContext).Cleanup();
            }
        }
        #region Events

        private void OnWindowClosing(object sender, CancelEventArgs e) {
            // The user can dismiss the window only while the progression is in error; otherwise
            // closing waits until CloseDialog has set DialogResult.
            e.Cancel = !((ProgressionViewModel)DataContext).HasError && !DialogResult.HasValue;
        }

        private void RegisterEvents(object dataContext) {
            // The token limits delivery to messages sent with this exact data context, which is
            // what ProgressionViewModel.CloseDialog passes.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<CloseWindowMessage>(this, dataContext, this.HandleCloseMessage);
        }

        private void UnregisterEvents() {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<CloseWindowMessage>(this, this.HandleCloseMessage);
        }

        private void HandleCloseMessage(CloseWindowMessage message) {
            if (isClosed) {
                return;
            }
            Log.Helper.DopUI().Debug(Dispatcher.CheckAccess() ? "Close dialog ui thread" : "Close dialog not on ui thread");
            // Messages can arrive on a worker thread, so closing is queued to the window's
            // dispatcher.
            Dispatcher.BeginInvoke(new Action(() => this.CloseDialog(message)));
        }

        private void CloseDialog(CloseWindowMessage message) {
            if (IsLoaded && IsVisible) { 
                try {
                    // Set first so that later messages are ignored; assigning DialogResult closes
                    // a window shown with ShowDialog, and any exception from that is logged rather
                    // than rethrown.
                    isClosed = true;
                    DialogResult = message.DialogResult;
                } catch (Exception ex) {
                    Log.Helper.DopUI().Error(ex);
                    if (ex.InnerException != null) {
                        Log.Helper.DopUI().Error(ex.InnerException, "Progress dialog inner exception");
                    }
                }
            }
        }

        
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            UnregisterEvents();
            if (e.NewValue != null) {
                RegisterEvents(e.NewValue);
            }
        }

        private bool isClosed;

        #endregion
    }
}
