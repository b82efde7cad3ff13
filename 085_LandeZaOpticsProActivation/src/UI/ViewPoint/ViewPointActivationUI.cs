/*
 * Dialog front end for activating a feature and for requesting a demo license for it. Activation
 * is handed to a new ActivationUI. The demo path builds a license request from the feature's
 * display name and the current culture's language and sends it asynchronously.
 * TrialActivationCompleted then reports the outcome, saving the license on success and posting an
 * information or error message box through the messenger.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using Solvanex.Mvvm.DialogBox;
using LandeZa.OpticsPro.Activation.ActivationWS;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.UI;
using PelveNex.LocalizationHelpers;

using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.Activation.UI.ViewPoint
{
    public class ViewPointActivationUI : IActivableFeatureUI, ITestableFeatureUI
    {
        readonly IDopProductDescription productDescription;

        /// <summary>
        /// Takes the product description from the service locator.
        /// </summary>
        public ViewPointActivationUI()
            : this(Services.Helper.ServiceLocator().GetModule<IDopProductDescription>())
        {
        }

        public ViewPointActivationUI(IDopProductDescription productDescription)
        {
            if (productDescription == null)
                throw new ArgumentNullException("productDescription");
            this.productDescription = productDescription;
        }

        #region IActivableFeatureUI Membres

        public bool ShowActivationDialog(IActivableFeature feature, Window owner)
        {
            // Creates a fresh ActivationUI for each call and returns its result unchanged.
            return new ActivationUI().ShowActivationDialog(feature, owner);
        }

        #endregion

        #region ITestableFeatureUI Membres

        public bool ShowStartDemoDialog(ITestableFeature testableFeature, IntPtr ownerHandle)
        {
            Interfaces.IViewPoint2Feature feature = testableFeature as Interfaces.IViewPoint2Feature;
            // Only an IViewPoint2Feature can request a demo here; any other feature gets false,
            // and no request is sent.
            if (feature == null)
            {
                return false;
            }

            // Normalize feature name to create license request name
            string licenseRequestName = Regex.Replace(feature.DisplayName, @"\s", string.Empty).ToLower() + "@vendor.example";

            // Get language in Iso 639-1 format, and to Upper case (to comply with activation)
            string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper();

            // Example: the display name "View Point 2" under a French culture gives the request
            // name "viewpoint2" plus the fixed domain suffix, and the language "FR".
            IDemoLicenseRequestInfo licenseRequestDemoInfo = feature.GetLicenseRequestInfoDemo(licenseRequestName, language, false);

            // The feature is passed as user state so the completion callback can save the license
            // on it. True is returned as soon as the request starts, before its result is known.
            ActivationHelper.Instance.AskDemoLicenseAsync(licenseRequestDemoInfo, TrialActivationCompleted, feature);

            return true;
        }

        /// <summary>
        /// Maps the return code to a message. On success the license is saved and reloaded, and the
        /// trial text is shown as information. A failure while saving, a bad mail address, a
        /// connection error or any other code produces an error message.
        /// </summary>
        private void TrialActivationCompleted(ErrorType returnCode, Exception exception, ILicenseRequestInfo licenseRequestInfo, String base64License, Object userState)
        {
            string messageText;

            bool isErrorMessage = true;

            switch (returnCode)
            {
                case ErrorType.NoError:
                    try
                    {
                        Interfaces.ITestableFeature testableFeature = (Interfaces.ITestableFeature)userState;

                        testableFeature.SaveLicenseAndReload(base64License, licenseRequestInfo);
                        messageText = ActivationHelper.Instance.GetTrialMessage(testableFeature);
                        isErrorMessage = false;
                    }
                    catch (Exception ex)
                    {
                        messageText = ex.Message;
                        break;
                    }
                    break;

                case ErrorType.EmailWrongFormat:
                    messageText = LocalizedEnumConverter.GetEnumDescription(TrialMessages.MailBadAddress);
                    break;

                case ErrorType.GeneralError:
                    // A WebException counts as a failed server connection. Other general errors
                    // show the code and the exception message, or N/A when there is no exception.
                    if (exception is System.Net.WebException)
                    {
                        messageText = LocalizedEnumConverter.GetEnumDescription(TrialMessages.ServerConnectionFailed);
                        break;
                    }
                    messageText = String.Format(LocalizedEnumConverter.GetEnumDescription(TrialMessages.UnknownError), String.Format("{0} (Exception: {1})", returnCode, (exception == null ? "N/A" : exception.Message)));
                    break;

                default:
                    messageText = String.Format(LocalizedEnumConverter.GetEnumDescription(TrialMessages.UnknownError), returnCode);
                    break;
            }
            // The caption is the product name and major version; only the success path gets the
            // information icon.
            var dialogMessage = new LandeZaDialogMessage(
                                    messageText,
                                    productDescription.ProductNameAndMajorVersion,
                                    isErrorMessage ? LandeZaMessageBoxImage.Error : LandeZaMessageBoxImage.Information,
                                    LandeZaMessageBoxButton.Ok,
                                    LandeZaMessageBoxResult.Ok,
                                    LandeZaMessageBoxResult.Cancel);

            Messenger.Default.Send(dialogMessage);
        }
        #endregion
    }
}
