using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using LandeZa.OpticsPro.Activation.ActivationWS;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.UI;
using PelveNex;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Activation
{
    /// <summary>
    /// Called when the activation web service answered a licence request: the service's code, the
    /// exception when the service could not be asked, the request, and the licence in Base 64.
    /// </summary>
    public delegate void LicenseRequestCompleted(ErrorType returnCode, Exception exception, ILicenseRequestInfo licenseRequestInfo, string base64License, object userState);

    /// <summary>
    /// Asks the activation web service for licences and writes licence files.
    /// </summary>
    public class ActivationHelper : SingletonProviderBase<ActivationHelper, ActivationHelper>
    {
        /// <summary>
        /// Asks the web service for the licence of an activation code, in the background; the
        /// answer comes back on the caller's synchronization context.
        /// </summary>
        public void AskLicenseAsync(IActivationLicenseRequestInfo licenseRequestInfo, LicenseRequestCompleted completed, object userState)
        {
            RunAsync(licenseRequestInfo, completed, userState, (ActivationWS.Activation service, out string license) =>
                service.Activate(licenseRequestInfo.LicenseRequest, licenseRequestInfo.ActivationCode, out license));
        }

        /// <summary>
        /// Asks the web service for a trial licence, in the background; the answer comes back on
        /// the caller's synchronization context.
        /// </summary>
        public void AskDemoLicenseAsync(IDemoLicenseRequestInfo licenseRequestInfo, LicenseRequestCompleted completed, object userState)
        {
            RunAsync(licenseRequestInfo, completed, userState, (ActivationWS.Activation service, out string license) =>
                service.AskDemo(licenseRequestInfo.LicenseRequest, licenseRequestInfo.Email, licenseRequestInfo.Country,
                                licenseRequestInfo.Language, licenseRequestInfo.SubscribeNewsletter, out license));
        }

        /// <summary>
        /// The message shown once a trial licence is saved: its length in days and the product.
        /// </summary>
        public string GetTrialMessage(ITestableFeature testableFeature)
        {
            return string.Format(LocalizedEnumConverter.GetEnumDescription(TrialMessages.TrialDone), testableFeature.RemainingDays, testableFeature.DisplayName);
        }

        /// <summary>
        /// Writes a licence given in Base 64; a licence that is not Base 64 throws FormatException
        /// before anything is written.
        /// </summary>
        public void DumpLicense64ToFile(string license64, string filePath)
        {
            File.WriteAllBytes(filePath, Convert.FromBase64String(license64));
        }

        /// <summary>
        /// Writes a licence given as text.
        /// </summary>
        public void DumpLicenseToFile(string license, string filePath)
        {
            File.WriteAllText(filePath, license);
        }

        /// <summary>
        /// Writes a licence request to the file the user chose, for an offline activation.
        /// </summary>
        public void DumpLicenseRequestToFile(ILicenseRequestInfo licenseRequestInfo, string filePath)
        {
            try
            {
                File.WriteAllText(filePath, licenseRequestInfo.LicenseRequest);
            }
            catch (Exception e)
            {
                throw new Exception(LocalizedEnumConverter.GetEnumDescription(TrialMessages.RequestFileCreationError), e);
            }
        }

        /// <summary>
        /// Copies a licence to its place in the licences folder after removing the previous
        /// licences of the same product, the files whose full path starts with
        /// <paramref name="oldFilesPrefix"/>.
        /// </summary>
        public void CopyFileAndRemovedOld(string sourceFilePath, string destinationFilePath, string oldFilesPrefix)
        {
            string folder = Path.GetDirectoryName(destinationFilePath);
            Directory.CreateDirectory(folder);
            foreach (string oldFile in Directory.GetFiles(folder, Path.GetFileName(oldFilesPrefix) + "*" + Path.GetExtension(destinationFilePath)))
            {
                File.Delete(oldFile);
            }

            File.Copy(sourceFilePath, destinationFilePath, true);
        }

        private delegate ErrorType ServiceCall(ActivationWS.Activation service, out string license);

        private static void RunAsync(ILicenseRequestInfo licenseRequestInfo, LicenseRequestCompleted completed, object userState, ServiceCall call)
        {
            AsyncOperation operation = AsyncOperationManager.CreateOperation(userState);
            Task.Factory.StartNew(() =>
            {
                ErrorType returnCode;
                Exception exception = null;
                string license = null;
                try
                {
                    using (var service = new ActivationWS.Activation())
                    {
                        returnCode = call(service, out license);
                    }
                }
                catch (Exception e)
                {
                    // The service could not be reached or answered with a fault.
                    returnCode = ErrorType.GeneralError;
                    exception = e;
                }

                operation.PostOperationCompleted(state => completed(returnCode, exception, licenseRequestInfo, license, state), userState);
            });
        }
    }
}
