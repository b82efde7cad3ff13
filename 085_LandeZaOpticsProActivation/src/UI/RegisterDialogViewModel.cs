/*
 * View model for the registration form, holding country code, newsletter choice and e-mail; the
 * e-mail is stored directly on a RegistryActivation instance. The country defaults to the current
 * region and the newsletter option to on. The OK command only checks that an e-mail was entered.
 * Without one, it sends an error message through the Messenger; otherwise it raises ValidateDialog
 * for the subscriber to act on.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Solvanex.Mvvm.DialogBox;
using PelveNex.LocalizationHelpers;
using PelveNex.UI;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.Activation.UI
{
    public class RegisterDialogViewModel : CommonViewModel
    {
        #region Fields

        private readonly RegistryActivation registryActivation;

        private string countryCode;

        private bool subscribeNewsletter;

        #endregion

        #region Constructors and Destructors

        public RegisterDialogViewModel()
                : this(new RegistryActivation())
        {
        }

        /// <summary>
        /// Takes the RegistryActivation the e-mail is written into; the public constructor passes a
        /// new one.
        /// </summary>
        internal RegisterDialogViewModel(RegistryActivation registryActivation)
        {
            subscribeNewsletter = true;
            this.registryActivation = registryActivation;
            OkCommand = new RelayCommand(OnValidateDialog);
            SetDefaultCountry();
        }

        #endregion

        #region Public Properties

        public event Action<RegisterDialogViewModel> ValidateDialog;

        public ICommand OkCommand { get; private set; }

        public string CountryCode
        {
            get { return countryCode; }
            set
            {
                countryCode = value;
                RaisePropertyChanged(() => CountryCode);
            }
        }

        public string Email
        {
            // No local field: reads and writes go straight to the RegistryActivation instance.
            get { return registryActivation.RegistrationMail; }
            set
            {
                registryActivation.RegistrationMail = value;
                RaisePropertyChanged(() => Email);
            }
        }

        public bool SubscribeNewsletter
        {
            get { return subscribeNewsletter; }
            set
            {
                subscribeNewsletter = value;
                RaisePropertyChanged(() => SubscribeNewsletter);
            }
        }

        #endregion

        #region Public Methods

        public override void Cleanup()
        {
            base.Cleanup();

            ValidateDialog = null;
        }

        #endregion

        #region Private Methods

        private void SetDefaultCountry()
        {
            // Runs from the constructor, so the property setter and its change notification fire
            // during construction.
            CountryCode = RegionInfo.CurrentRegion.Name.ToUpper();
        }

        private void OnValidateDialog()
        {
            // Only null or empty is rejected; a whitespace-only address passes and ValidateDialog
            // is raised.
            if (string.IsNullOrEmpty(Email))
            {
                LandeZaDialogMessage msg = new LandeZaDialogMessage(LocalizedEnumConverter.GetEnumDescription(TrialMessages.MailEmpty), icon: LandeZaMessageBoxImage.Error);
                // Sent with this instance as token, so only a view registered with this view model
                // receives the error.
                Messenger.Default.Send(msg, this);
                return;
            }

            Action<RegisterDialogViewModel> handler = ValidateDialog;
            if (handler != null)
            {
                handler(this);
            }
        }

        #endregion
    }
}
