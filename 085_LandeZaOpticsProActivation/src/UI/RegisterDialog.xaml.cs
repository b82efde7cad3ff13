/*
 * Window for the registration dialog that creates its own view model and refuses to close while
 * that view model reports IsProcessing.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.Activation.UI
{
    public partial class RegisterDialog
    {
        #region Constructors and Destructors

        public RegisterDialog()
        {
            // Set before InitializeComponent so bindings resolve against the view model from the
            // start.
            DataContext = new RegisterDialogViewModel();
            InitializeComponent();
        }

        #endregion

        #region Methods

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            var vm = (RegisterDialogViewModel)DataContext;
            e.Cancel = vm.IsProcessing;
        }

        #endregion
    }
}
