using System;
using System.Windows.Interop;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.Controls;
using GalaSoft.MvvmLight;

namespace LandeZa.OpticsPro.IO
{
    /// <summary>
    /// Interaction logic for IOProgressWindow.xaml
    /// </summary>
    public partial class IOProgressWindow : DopWindow
    {
        public IOProgressWindow() 
        {
            InitializeComponent();
        }

        private void CloseButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// MvvmLight Cleanup unregisters the view model's messengers, and each window may hold its
        /// own view model, so each one is cleaned up here when its window closes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // We need this because MvvmLight ViewModelBase unregister all the messengers in its
            // cleanup. Since we can load several ViewModel, we need to call this explicitely.
            var viewModel = DataContext as IOViewModelBase;
            if (viewModel != null)
                viewModel.Cleanup();

            base.OnClosed(e);
        }
    }
}
