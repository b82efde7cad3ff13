/*
 * Drives activation and demo start for the third film pack. Activation is handed to a new
 * ActivationUI; starting a demo opens a FilmPackDemoDialog whose view model raises Essential,
 * Expert or Cancel events. The Essential and Expert handlers request a demo license asynchronously
 * through the shared ActivationHelper, passing the view model as user state, and
 * TrialActivationCompleted then saves the license, builds a result message and, after a success
 * message is acknowledged, closes the dialog with true. ShowStartDemoDialog stores the feature
 * before the dialog opens because the handlers and the completion callback read that field.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Activation.ActivationWS;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using PelveNex;
using PelveNex.Extensibility;
using GalaSoft.MvvmLight.Messaging;
using PelveNex.UI;
using Solvanex.Mvvm.DialogBox;
using PelveNex.LocalizationHelpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;

namespace LandeZa.OpticsPro.Activation.UI
{
    internal class ActivationFilmPack3UI : IActivableFeatureUI ,ITestableFeatureUI 
    {
        private readonly string demoEmail;
        private readonly string demoCountryCode;

        private IFilmPack3Feature feature;
        private readonly IDopProductDescription productDescription = Services.Helper.ServiceLocator().GetModule<IDopProductDescription>();

        public ActivationFilmPack3UI()
        {
            // Demo requests use a generated e-mail built from the product display version rather
            // than one the user enters.
            demoEmail = productDescription.ProductDisplayVersion + "@trial.example";
            // The country code is the current culture's two-letter language code, upper-cased;
            // e.g. a French culture gives "FR".
            demoCountryCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper();
        }

        public IFilmPack3Feature Feature
        {
            get { return feature; }
            internal set { feature = value; }
        }



        public bool ShowActivationDialog(IActivableFeature activableFeature, System.Windows.Window owner)
        {
            var activationUI = new ActivationUI();
            return activationUI.ShowActivationDialog(activableFeature, owner);
        }

        /// <summary>
        /// Returns false without showing any dialog when the feature is not a third film pack.
        /// </summary>
        public bool ShowStartDemoDialog(ITestableFeature testableFeature, IntPtr ownerHandle)
        {
            var filmPack3Feature = testableFeature as IFilmPack3Feature;

            if (filmPack3Feature == null)
            {
                return false;
            }
            // Kept in the field because StartDemo and TrialActivationCompleted read the feature
            // from here, not from a parameter.
            feature = filmPack3Feature;
            var demoWnd = new FilmPackDemoDialog();

            // Requires the dialog's DataContext to be a FilmPackDemoDialogViewModel; the cast
            // throws otherwise.
            var vm = (FilmPackDemoDialogViewModel)demoWnd.DataContext;
            vm.Title = Services.Helper.MainWindow().Title;
            // Replaces the view model's default subtitle with the same resource text formatted
            // with the feature's name.
            vm.SubTitle = string.Format(Resources.ChooseProductLaunchDemo, feature.DisplayName);
            vm.Icon = new BitmapImage(new Uri("pack://application:,,,/Dictionaries/Resources/ico_interrogation.png"));
            vm.EssentialDemo += OnEssentialDemo;
            vm.ExpertDemo += OnExpertDemo;
            vm.CancelDemo += OnCancelDemo;
            // The caller supplies a native window handle rather than a WPF Window, so ownership is
            // set through the interop helper.
            new System.Windows.Interop.WindowInteropHelper(demoWnd).Owner = ownerHandle;
            demoWnd.ShowDialog();




            bool? dialogResult = demoWnd.DialogResult;
            // A null DialogResult counts as true, so only an explicit false, such as from the
            // cancel handler, makes this return false.
            return dialogResult.GetValueOrDefault(true);
        }

        internal void OnEssentialDemo(FilmPackDemoDialogViewModel sender)
        {
            StartDemo(sender, LandeZaActivation.FilmPack3Edition.Essential);
        }

        internal void OnExpertDemo(FilmPackDemoDialogViewModel sender)
        {
            StartDemo(sender, LandeZaActivation.FilmPack3Edition.Expert);
        }

        internal void OnCancelDemo(FilmPackDemoDialogViewModel sender)
        {
            sender.CloseDialog(false);
        }


        internal void StartDemo(FilmPackDemoDialogViewModel sender, LandeZaActivation.FilmPack3Edition edition)
        {
            // Marks the view model busy until TrialActivationCompleted clears it.
            sender.SetProcessing(true);

            var requestInfo = feature.GetLicenseRequestInfoDemo(demoEmail, demoCountryCode,false);

            // Returns before the request finishes; the view model travels as user state so the
            // callback updates the same dialog.
            SingletonProviderBase<ActivationHelper, ActivationHelper>.Instance.AskDemoLicenseAsync(requestInfo, TrialActivationCompleted, sender);
            // Records on the feature which edition the user chose for the demo.
            feature.DemoEdition = edition;
        }

        /// <summary>
        /// Maps the service result to a message and icon: NoError saves the license and reports the
        /// remaining days and name, while a failed save, a badly formatted e-mail, a connection
        /// failure or any other code produces an error message.
        /// </summary>
        private void TrialActivationCompleted(ActivationWS.ErrorType returnCode, Exception exception,
                                              ILicenseRequestInfo licenseRequestInfo, string base64License, object userState)
        {
            var vm = (FilmPackDemoDialogViewModel)userState;

            string msg = null;
            // Starts as an error; only a successful save and message build clear it.
            bool hasError = true;

            switch (returnCode)
            {
                case ActivationWS.ErrorType.NoError:
                    try
                    {
                        // If saving or reloading throws, the exception's message is shown as the
                        // error instead.
                        Feature.SaveLicenseAndReload(base64License,licenseRequestInfo);
                        msg = string.Format(LocalizedEnumConverter.GetEnumDescription(TrialMessages.TrialDone, ", "), Feature.RemainingDays, Feature.DisplayName);
                        hasError = false;
                    }
                    catch (Exception e)
                    {
                        msg = e.Message;
                    }

                    break;
                case ActivationWS.ErrorType.EmailWrongFormat:
                    msg = LocalizedEnumConverter.GetEnumDescription(TrialMessages.MailBadAddress, ", ");
                    break;

                case ActivationWS.ErrorType.GeneralError:
                    // A WebException gets the connection-failure text; other general errors show
                    // the code plus the exception message, or "N/A" when there is no exception.
                    if (exception is System.Net.WebException)
                    {
                        msg = LocalizedEnumConverter.GetEnumDescription(TrialMessages.ServerConnectionFailed, ", ");
                    }
                    else
                    {
                        msg = string.Format(LocalizedEnumConverter.GetEnumDescription(TrialMessages.UnknownError, ", "),
                                            string.Format("{0} (Exception: {1})", returnCode,
                                                          exception == null ? "N/A" : exception.Message));
                    }
                    break;

                default:
                    msg = string.Format(LocalizedEnumConverter.GetEnumDescription(TrialMessages.UnknownError, ", "),
                                        returnCode);
                    break;
            }
            // Busy state is cleared before the message is shown.
            vm.SetProcessing(false);

            // The dialog closes with true only after the user answers a success message; after an
            // error it stays open so another choice can be made.
            var nd = new LandeZaDialogMessage(msg, callback: r =>
            {
                if (!hasError)
                {
                    vm.CloseDialog(true);
                }
            })
            {
                Icon = hasError ? LandeZaMessageBoxImage.Error : LandeZaMessageBoxImage.Information
            };
            vm.ShowMessage(nd);
        }
    }
}
