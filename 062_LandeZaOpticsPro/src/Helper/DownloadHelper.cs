/*
 * Checks an update web service for a newer version of the program and shows the result to the user
 * on the UI thread. DoUpdateCheck sets a static busy flag, starts the caf list update and runs
 * CheckForUpdate on a background task. CheckForUpdate sends the entry assembly version to the
 * service and passes the answer, or the exception it caught, to DoCheckForUpdatesCompleted, which
 * dispatches DownloadUpdater to the UI thread. DownloadUpdater shows the update dialog or a
 * message for manual checks, then clears the flag. If the user accepts, DownloadUpdate opens the
 * link, but only when it is an absolute http or https address.
 */
namespace LandeZa.OpticsPro.Helper
{
    using System;
    using System.ComponentModel.Composition;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    using Solvanex.CafManagement;
    using Solvanex.Mvvm.DialogBox;
    using PelveNex.UI;
    using Solvanex.UI.DialogBox;

    using LandeZa.OpticsPro.Controls;
    using LandeZa.OpticsPro.DopCommon.Helpers;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using LandeZa.OpticsPro.Interfaces.Preferences;
    using LandeZa.OpticsPro.WSCheckForUpdates;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;
    using PelveNex.Logger.Extension;

    using PostSharp.Patterns.Contracts;

    using Resources = LandeZa.OpticsPro.Properties.Resources;
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// Exported as a shared part, so every importer gets the same instance; the busy flag is static
    /// in any case.
    /// </summary>
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DownloadHelper : ISharedModule
    {
        /// <summary>
        /// Manual reports "no update" and error outcomes in a message box. Auto runs only when the
        /// auto update preference is on and stays silent on those outcomes. The service is also
        /// told whether the check is Auto.
        /// </summary>
        public enum UpdateCheck
        {
            Manual,
            Auto
        }

        [ImportingConstructor]
        public DownloadHelper([NotNull] ICafListUpdater cafListUpdater, [NotNull] IDopProductDescription productDescription, [NotNull] IUISettings settings)
        {
            this.cafListUpdater = cafListUpdater;
            this.productDescription = productDescription;
            this.settings = settings;
        }

        /// <summary>
        /// Set when a check starts. Cleared by DownloadUpdater on the UI thread, or at once when an
        /// Auto check is skipped. While it is true, further DoUpdateCheck calls do nothing.
        /// </summary>
        private static bool isCheckingForUpdate = false;
        private readonly ICafListUpdater cafListUpdater;
        private readonly IDopProductDescription productDescription;
        private readonly IUISettings settings;
        
        /// <summary>
        /// Returns at once; the outcome arrives later on the UI thread. Example: Auto with
        /// PrefsAutoUpdate false sets the flag, clears it again, and starts nothing.
        /// </summary>
        public void DoUpdateCheck(UpdateCheck kind)
        {
            if (!isCheckingForUpdate)
            {
                isCheckingForUpdate = true;
                bool runCheck = true;
                if (kind == UpdateCheck.Auto)
                {                   
                    runCheck = Properties.Settings.Default.PrefsAutoUpdate;
                }
                if (runCheck)
                {
                    // Started without waiting for it; the version check below does not use its
                    // result.
                    this.cafListUpdater.UpdateAsync();                                                       
                    // The service call below blocks, so it runs on a pool thread instead of the
                    // caller's thread.
                    Task.Factory.StartNew(
                        () =>
                        {
                            CheckForUpdate(kind);
                        });                                        
                }
                else
                {
                    isCheckingForUpdate = false;
                }
            }
        }

        private void CheckForUpdate(UpdateCheck checkMode)
        {
            CheckForUpdates service = new CheckForUpdates();
            
            try
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                Version version = entryAssembly.GetName().Version;
                string assemblyVersion = version.ToString();                
                ErrorType errorType = ErrorType.NoError;
                string newVersion = null;
                string downloadUrl = null;
                string releaseNotesB64 = null;
                // A failure during the service call is still forwarded, with whatever values were
                // set before it, so the UI step runs and clears the busy flag. The outer catch
                // only logs failures outside this block.
                try
                {
                    Log.Helper.OpticsPro().Info("Contacting update server at url '{0}'", Properties.Settings.Default.WSCheckForUpdatesUrl);

                    // The language preference is reduced to a two-letter code and sent to the
                    // service as the culture.
                    string currentCulture = LanguageHelper.Instance.ToTwoLetterIsoCode(this.settings.PrefsLanguage);

                    // The boolean argument tells the service whether this is an automatic check.
                    errorType = service.FindUpdateWithNotes(
                        this.productDescription.ProductNameAndMajorVersion,
                        "Win",
                        assemblyVersion,
                        currentCulture,
                        checkMode == UpdateCheck.Auto,
                        out newVersion,
                        out downloadUrl,
                        out releaseNotesB64);
                    this.DoCheckForUpdatesCompleted(checkMode, null, errorType, newVersion, downloadUrl, releaseNotesB64);
                    
                }
                catch (Exception ex)
                {
                    this.DoCheckForUpdatesCompleted(checkMode, ex, errorType, newVersion, downloadUrl, releaseNotesB64);
                }
            }
            catch (Exception ex)
            {
                Log.Helper.OpticsPro().Error(ex, "CheckForUpdate failed, mode={0}", checkMode);
            }
        }       

        /// <summary>
        /// DownloadUpdater opens windows, so it is queued on the dispatcher at Normal priority, and
        /// this method returns before that UI work runs.
        /// </summary>
        private void DoCheckForUpdatesCompleted(UpdateCheck checkMode, Exception excep, ErrorType errorType, string newVersion, string downloadUrl, string releaseNotesB64)
        {
            DispatcherHelper.Instance.DispatchAsync(
                () =>
                {
                    DownloadUpdater(checkMode, excep, errorType, newVersion, downloadUrl, releaseNotesB64);
                },
                DispatcherPriority.Normal,
                false);
        }

        /// <summary>
        /// When an exception was passed in, nothing is shown and only the busy flag is cleared.
        /// </summary>
        private void DownloadUpdater(UpdateCheck checkMode, Exception excep, ErrorType errorType, string newVersion, string downloadUrl, string releaseNotesB64)
        {
            if (excep == null)
            {
                bool downloadAccepted = false;
                // An update counts as found only when the service reports no error and returns
                // both a version and a download URL. Any other answer reaches the message branch,
                // and only for Manual checks.
                if ((errorType == ErrorType.NoError) && !string.IsNullOrEmpty(newVersion) && !string.IsNullOrEmpty(downloadUrl))
                {
                    string msg = string.Format(Resources.Culture, Resources.Update_Available, newVersion);
                    SoftwareUpdateWindow window = new SoftwareUpdateWindow(msg, releaseNotesB64)
                    {
                        Owner = Application.Current == null ? null : Application.Current.MainWindow
                    };
                    // ShowDialog returns a nullable bool; only an explicit true counts as
                    // acceptance.
                    if (window.ShowDialog() == true)
                    {
                        downloadAccepted = true;
                    }
                }
                else if (checkMode == UpdateCheck.Manual)
                {
                    // Every outcome except NoUpdateFound shows the generic error text.
                    string noUpdateFound = Resources.Update_Error;
                    if (errorType == ErrorType.NoUpdateFound)
                    {
                        noUpdateFound = Resources.Update_NoUpdate;
                    }
                    LandeZaMessageBox.Show(
                        noUpdateFound,
                        MainWindowServiceExtension.MainWindow(Services.Helper).Title,
                        LandeZaMessageBoxButton.Ok,
                        LandeZaMessageBoxImage.Exclamation,
                        LandeZaMessageBoxResult.Cancel,
                        LandeZaMessageBoxResult.Ok,
                        false);
                }
                if (downloadAccepted)
                {
                    this.DownloadUpdate(downloadUrl);
                }
            }
            // Cleared only after the modal dialog has closed and the download has been started, so
            // no new check can begin while the dialog is open.
            isCheckingForUpdate = false;
        }
        
        private void DownloadUpdate(string downloadUrl)
        {
            Uri downloadUri;
            // A string that is not an absolute URI fails TryCreate. An absolute URI with another
            // scheme, such as ftp, is logged and not opened.
            if (!Uri.TryCreate(downloadUrl, UriKind.Absolute, out downloadUri)
                || (downloadUri.Scheme != Uri.UriSchemeHttp && downloadUri.Scheme != Uri.UriSchemeHttps))
            {
                Log.Helper.OpticsPro().Info("Download url '{0}' is not an http or https address and is not opened", downloadUrl);
                return;
            }

            // The checked string itself, not the parsed Uri, is passed to TryStart with a null
            // second argument.
            ProcessHelper.Instance.TryStart(downloadUrl, null);
        }        
    }
}
