/*
 * Code-behind of the try-or-activate window. It moves focus to the Activate button whenever the
 * activation code control's ActivationCodeIsValid value changes. It opens the register and manual
 * activation windows when its DataContext sends ShowWindowMessage for them. Mouse presses on the
 * two choices set their selection flags. Every hookup made in OnInitialized is undone in OnClosed.
 */
using System;
using System.Windows.Input;
using Solvanex.Mvvm.DialogBox;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.Activation.UI
{
    public partial class TryActivateDialog
    {
        #region Fields

        /// <summary>
        /// The descriptor is kept so the same value-changed hook can be added and later removed.
        /// </summary>
        private readonly System.ComponentModel.DependencyPropertyDescriptor activationCodeIsValidProperty =
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(LandeZa.OpticsPro.Activation.ActivationCode.ActivationCodeControl.ActivationCodeIsValidProperty, typeof(LandeZa.OpticsPro.Activation.ActivationCode.ActivationCodeControl));

        #endregion

        #region Constructors and Destructors

        public TryActivateDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // The handler stays attached until RemoveValueChanged in OnClosed; focus moves on any
            // change, whether to valid or invalid.
            activationCodeIsValidProperty.AddValueChanged(ActivationCode, SetActivateFocus);

            // The token is the DataContext at this moment, so the view model must send with that
            // same object.
            Messenger.Default.Register<ShowWindowMessage<RegisterDialog>>(this, DataContext, ShowRegisterTrialDialog);
            Messenger.Default.Register<ShowWindowMessage<ManualActivationDialog>>(this, DataContext, ShowManualActivationDialog);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            activationCodeIsValidProperty.RemoveValueChanged(ActivationCode, SetActivateFocus);

            Messenger.Default.Unregister<ShowWindowMessage<RegisterDialog>>(this, ShowRegisterTrialDialog);
            Messenger.Default.Unregister<ShowWindowMessage<ManualActivationDialog>>(this, ShowManualActivationDialog);
        }

        private void SetActivateFocus(object sender, EventArgs e)
        {
            ActivateButton.Focus();
        }

        private void ShowRegisterTrialDialog(ShowWindowMessage<RegisterDialog> obj)
        {
            RegisterDialog dialog = obj.CreateWindow();
            dialog.Owner = this;

            // BeginInvoke starts the modal loop after this handler returns, so the sender's Send
            // completes first.
            Dispatcher.BeginInvoke(new Action(() => dialog.ShowDialog()));
        }

        private void ShowManualActivationDialog(ShowWindowMessage<ManualActivationDialog> obj)
        {
            ManualActivationDialog dialog = obj.CreateWindow();
            dialog.Owner = this;

            Dispatcher.BeginInvoke(new Action(() => dialog.ShowDialog()));
        }

        private void TryOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Writes the flag only when it is not already set, so pressing a selected option
            // leaves it untouched.
            if (!vm.IsTrialSelected)
            {
                vm.IsTrialSelected = true;
            }
        }

        private void ActivateOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!vm.IsActivateSelected)
            {
                vm.IsActivateSelected = true;
            }
        }

        #endregion
    }
}
