/*
 * Code-behind for the try-or-activate dialog. Once loaded, it subscribes to the four events of its
 * TryActivateDialogViewModel data context: Cancel and Try close the dialog with false or true,
 * Activate chains the manual activation and trial registration dialogs, and Buy sends a shop
 * navigation message. It also picks the default button from the model's trial state.
 */
using Solvanex.Mvvm.DialogBox;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.Activation.UI
{
    /// <summary>
    /// Interaction logic for TryActivateDialog.xaml
    /// </summary>
    public partial class TryActivateDialog
    {
        public TryActivateDialog()
        {
            InitializeComponent();
        }

        protected override void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            var trialDialogViewModel = DataContext as TryActivateDialogViewModel;
            
            trialDialogViewModel.CancelDialog += dialog => DialogResult = false;
            trialDialogViewModel.TryDialog += dialog => DialogResult = true;
            trialDialogViewModel.ActivateDialog += dialog => ActivateDialog(dialog);
            trialDialogViewModel.BuyDialog += dialog => BuyDialog();

            // With an expired trial, a trial preselection is moved to activation by adding the
            // ActivateSelected flag, so the default options 3 (ShowTrialPart|TrialSelected) become
            // 7 and TrialSelected stays set.
            if (trialDialogViewModel.TrialExpired)
            {
                if (trialDialogViewModel.IsTrialSelected)
                {
                    trialDialogViewModel.IsActivateSelected = true;
                    btnforActivation.IsDefault = true;
                }
            }
            else
            {
                if (!trialDialogViewModel.IsActivateSelected)
                {
                    btnDemo.IsDefault = true;
                }
                else
                {
                    // Clearing TrialSelected leaves activation as the only selected choice, so
                    // options 7 become 5.
                    btnActivate.IsDefault = true;
                    trialDialogViewModel.IsTrialSelected = false;
                }
            }
        }

        /// <summary>
        /// Closes this dialog with true only when the manual activation dialog and then the trial
        /// registration dialog both return true; a null or false result from either one stops the
        /// chain and leaves this dialog open.
        /// </summary>
        private void ActivateDialog(TryActivateDialogViewModel tryViewModel)
        {
            var activateViewModel = tryViewModel.ShowManualActivationDialog();

            var activateResult = activateViewModel.DialogResult;
            if (activateResult == null || !activateResult.Value)
            {
                return;
            }

            var trialActivateResult = tryViewModel.ShowRegisterTrialDialog().DialogResult;
            if (trialActivateResult == null || !trialActivateResult.Value)
            {
                return;
            }

            DialogResult = true;
        }

        /// <summary>
        /// The message carries a shop address and Accept/Cancel buttons; whichever messenger
        /// recipient handles LandeZaDialogMessage decides what is shown.
        /// </summary>
        private void BuyDialog()
        {
            var webNavigationMessage = new LandeZaDialogMessage("http://www.shop.example/order", LandeZaMessageBoxButton.AcceptCancel);

            Messenger.Default.Send(webNavigationMessage);
        }
    }
}
