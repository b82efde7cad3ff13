using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Web.Services.Protocols;
using System.Windows;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.WSCheckForUpdates;
using LandeZa.OpticsPro.Controls;
using PelveNex.Downloader;
using LandeZa.OpticsPro.DopCommon;
using System.Web;
using System.Windows.Threading;
using PelveNex.UI;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using PelveNex.Profiles;
using PostSharp.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [LogInfo(Log.Helper)]
    public class DownloadHelper : ISharedModule
    {
        public enum UpdateCheck
        {
            Manual,
            Auto
        }

        private Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private ProfilesManager profilesManager;
        private Action<bool> updateCafListCompleted;

        public DownloadHelper()
        {
            IServiceLocator serviceLocator = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper);
            profilesManager = serviceLocator.GetModule<ProfilesManager>(null);
        }

        private void _CheckForUpdate(UpdateCheck i_check)
        {
            if (i_check != UpdateCheck.Manual && i_check != UpdateCheck.Auto)
                return;

            kind = i_check;
            LandeZa.OpticsPro.WSCheckForUpdates.SupportedLanguage language = LandeZa.OpticsPro.WSCheckForUpdates.SupportedLanguage.Unknown;
            Dictionary<string, LandeZa.OpticsPro.WSCheckForUpdates.SupportedLanguage> dict = new Dictionary<string, LandeZa.OpticsPro.WSCheckForUpdates.SupportedLanguage>
            {
                { "en-US", LandeZa.OpticsPro.WSCheckForUpdates.SupportedLanguage.EN },
                { "de-DE", LandeZa.OpticsPro.WSCheckForUpdates.SupportedLanguage.DE },
                { "ja-JP", LandeZa.OpticsPro.WSCheckForUpdates.SupportedLanguage.JP },
                { "fr-FR", LandeZa.OpticsPro.WSCheckForUpdates.SupportedLanguage.FR }
             };
            string uiCulture = Properties.Settings.Default.PrefsLanguage;
            dict.TryGetValue(uiCulture, out language);

            CheckForUpdates ws = new LandeZa.OpticsPro.WSCheckForUpdates.CheckForUpdates();
#if !DEBUG
            try
#endif
            {
                Assembly a = Assembly.GetEntryAssembly();
                Version curVersion = a.GetName().Version;
                string currentVersion = curVersion.ToString();
                
                string newVersion = null;
                string downloadUrl = null;
                string notes = null;
                LandeZa.OpticsPro.WSCheckForUpdates.ErrorType errorResult = LandeZa.OpticsPro.WSCheckForUpdates.ErrorType.NoError;

#if !DEBUG
                try
#endif
                {
                    string product = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<LandeZa.OpticsPro.Interfaces.IDopProductDescription>(null).ProductNameAndMajorVersion;
                    const string os = "Win";
                    string lang = language.ToString().ToLower();
                    bool silent = (i_check == UpdateCheck.Auto);

                    OpticsProLogExtension.OpticsPro(Log.Helper).Info("Contacting update server at url '{0}'", Settings.Default.GartaRix6_WSCheckForUpdates_CheckForUpdates);
                    
                    errorResult = ws.FindUpdateWithNotes(product, os, currentVersion, lang, silent,
                                                         out newVersion, out downloadUrl, out notes);
                    DoCheckForUpdatesCompleted(i_check, null, errorResult, false, newVersion, downloadUrl, notes);
                }
#if !DEBUG
                catch (Exception ex)
                {
                    DoCheckForUpdatesCompleted(i_check, ex, errorResult, false, newVersion, downloadUrl, notes);
                }
#endif
            }
#if !DEBUG
            catch (Exception)
            {
            }
#endif
        }

        #region Properties

        private static string updateDescPath;

        private static string updaterPath;

        #endregion

        #region Dirty code

        delegate void _UpdateResultDelegate(UpdateCheck i_check, Exception excep, LandeZa.OpticsPro.WSCheckForUpdates.ErrorType i_errResult, bool silent, string newVersion, string downloadUrl, string releaseNotesB64);

        private static LandeZa.OpticsPro.UI.ProgressWindow downloadProgressWindow = null;

        private static bool isCheckingForUpdate = false;

        private static readonly object isUpdatingLock = new object();

        private static volatile bool isUpdating = false;

        private static ManualResetEventSlim isUpdatingCafListEv = new ManualResetEventSlim(true);

        private static bool cafListUpdated = false;

        private static UpdateCheck kind = UpdateCheck.Auto;

        private void DoCheckForUpdatesCompleted(UpdateCheck i_check, Exception excep, LandeZa.OpticsPro.WSCheckForUpdates.ErrorType i_errResult, bool silent, string newVersion, string downloadUrl, string releaseNotesB64)
        {
            _UpdateResultDelegate roughYetEffectiveDelegate = DownloadUpdater;
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, roughYetEffectiveDelegate, i_check, excep, i_errResult, silent, newVersion, downloadUrl, releaseNotesB64);
        }

        public void DoUpdateCheck(UpdateCheck kind)
        {
            if( isCheckingForUpdate )
                return;

            isCheckingForUpdate = true;
            bool canCheck = true;
            if (kind == UpdateCheck.Auto)
            {
                canCheck = Properties.Settings.Default.PrefsAutoUpdate;
            }

            if (canCheck)
            {
                UpdateCafListAsync();
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoCheckForUpdateWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                bw.RunWorkerAsync(kind);
            }
            else
            {
                isCheckingForUpdate = false;
            }
        }

        public void UpdateCafListAsync()
        {
            System.Threading.Tasks.Task.Factory.StartNew(new System.Action(UpdateCafList));
        }

        private void UpdateCafList()
        {
            bool wasUpdating = false;
            lock (isUpdatingLock)
            {
                if (isUpdating)
                {
                    wasUpdating = true;
                }
                else
                {
                    isUpdating = true;
                    isUpdatingCafListEv.Reset();
                }
            }

            if (wasUpdating)
            {
                isUpdatingCafListEv.Wait();
            }
            else
            {
                try
                {
#if !DEBUG
                    try
#endif
                    {
                        string newCafPath = DownloadCafListDb();
                        if (newCafPath != null)
                        {
                            cafListUpdated = this.profilesManager.UpdateProfilesList(newCafPath);
                        }
                    }
#if !DEBUG
                    catch (Exception e)
                    {
                        UILogExtension.UI(Log.Helper).Warn(e, "Unable to update CafList file");
                    }
#endif
                }
                finally
                {
                    lock (this)
                    {
                        isUpdating = false;
                        isUpdatingCafListEv.Set();
                    }
                }
            }

            Action<bool> action = this.updateCafListCompleted;
            if (action != null)
            {
                action(cafListUpdated);
            }
        }

        private string DownloadCafListDb()
        {
            LandeZa.OpticsPro.WSCheckForUpdates.CheckForUpdates ws = new CheckForUpdates();
            string currentVersion = null;
            try
            {
                currentVersion = profilesManager.ProfilesListVersion.ToString();
            }
            catch (Exception e)              
            {
                UILogExtension.UI(Log.Helper).Warn(e, "CafList update error. Invalid version, fall back to default");
                currentVersion = "0.0.0.0";
            }
            string product = "CAFList75";
            const string os = "Win";
            string newVersion;
            string downloadUrl;
            string notes;
            UpdateType updateKind;
            LandeZa.OpticsPro.WSCheckForUpdates.ErrorType errorResult;
            try
            {
                errorResult = ws.FindUpdate(product, os, currentVersion, out newVersion, out downloadUrl, out notes, out updateKind);
            }
            catch(System.Net.WebException e)
            {
                UILogExtension.UI(Log.Helper).Info(e, "Unable to contact WebService to retrieve new CafList");
                return null;
            }

            if( errorResult == LandeZa.OpticsPro.WSCheckForUpdates.ErrorType.NoUpdateFound )
                return null;

            if (errorResult != LandeZa.OpticsPro.WSCheckForUpdates.ErrorType.NoError)
            {
                UILogExtension.UI(Log.Helper).Error("CafList update error: {0}", errorResult);
                return null;
            }

            Uri dnlUri;
#if !DEBUG
            try
#endif
            {
                dnlUri = new Uri(downloadUrl);
            }
#if !DEBUG
            catch (Exception e2)
            {
                UILogExtension.UI(Log.Helper).Error("Invalid URL: {0}", e2.Message);
                return null;
            }
#endif

            DownloadStatus status = FileDownloader.Download(dnlUri);
            if (status.HasError)
            {
                UILogExtension.UI(Log.Helper).Error("Download error: {0}", status.Items[0].Error);
                return null;
            }

            return status.Items[0].Destination;
        }

        public event Action<bool> UpdateCafListCompleted
        {
            add { Action<bool> original, current = this.updateCafListCompleted; do {
                    original = current;
                    Action<bool> combined = (Action<bool>) Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<Action<bool>>(ref this.updateCafListCompleted, combined, original);
                }
                while ((object)current != (object)original);
                                }
            remove { Action<bool> original, current = this.updateCafListCompleted; do {
                    original = current;
                    Action<bool> combined = (Action<bool>) Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<Action<bool>>(ref this.updateCafListCompleted, combined, original);
                }
                while ((object)current != (object)original);
                                }
        }        

        #endregion

        #region Event backgound

        private void bw_DoCheckForUpdateWork(object sender, DoWorkEventArgs e)
        {
            UpdateCheck kind = (UpdateCheck)e.Argument;
            this._CheckForUpdate(kind);
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private static void DownloadUpdater(UpdateCheck i_check, Exception excep, LandeZa.OpticsPro.WSCheckForUpdates.ErrorType i_errResult, bool silent, string newVersion, string downloadUrl, string releaseNotesB64)
        {
            if (excep == null)
            {
                bool showDownloadProgress = false;

                if (i_errResult == LandeZa.OpticsPro.WSCheckForUpdates.ErrorType.NoUpdateFound)
                {
                    // if this is a manull check, notify that there's no update. Otherwise (auto) nothing happens.
                    if( i_check == UpdateCheck.Manual )
                        LandeZaMessageBox.Show(Resources.Update_NoUpdate, MainWindowServiceExtension.MainWindow(Services.Helper).Title, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Information);
                }
                else if (i_errResult == LandeZa.OpticsPro.WSCheckForUpdates.ErrorType.NoError && !string.IsNullOrEmpty(newVersion) && !string.IsNullOrEmpty(downloadUrl))
                {
                    SoftwareUpdateWindow softUpdateWindow = new SoftwareUpdateWindow(Resources.Update_AvailableFormat(newVersion), releaseNotesB64);
                    bool? resultShow = softUpdateWindow.ShowDialog();
                    if (resultShow.HasValue && resultShow.Value == true)
                    {
                        showDownloadProgress = true;
                    }
                }
                else
                {
                    // if this is a manull check, notify about the error. Otherwise (auto) nothing happens.
                    if (i_check == UpdateCheck.Manual)
                        LandeZaMessageBox.Show(Resources.Update_Error, MainWindowServiceExtension.MainWindow(Services.Helper).Title, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Information);
                }

                if (showDownloadProgress)
                {
                    DoDownloadUpdate(newVersion, downloadUrl, silent);
                }
                else
                {
                    isCheckingForUpdate = false;
                }
            }
            else
            {
                isCheckingForUpdate = false;
            }

        }

        private static void DoDownloadUpdate(string newVersion, string downloadUrl, bool silent)
        {
            downloadProgressWindow = new ProgressWindow(downloadUrl, silent);
            downloadProgressWindow.Owner = Application.Current.MainWindow;
            downloadProgressWindow.Version = newVersion;
            downloadProgressWindow.Owner = Application.Current.MainWindow;
            downloadProgressWindow.Closed += new EventHandler(downloadProgressWindow_Closed);
            downloadProgressWindow.Show();
        }

        private static void downloadProgressWindow_Closed(object sender, EventArgs e)
        {
            isCheckingForUpdate = false;
            ProgressWindow closedWindow = sender as ProgressWindow;
            if (downloadProgressWindow != null)
            {
                downloadProgressWindow = null;
            }

            if (closedWindow == null)
            {
                return;
            }

            if (closedWindow.Result)
            {
                closedWindow.LaunchDownloaded();
            }
        }
        #endregion

        #region Property

        private static string UpdateDescriptionPath
        {
            get
            {
                if (string.IsNullOrEmpty(updateDescPath))
                {
                    string appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    updateDescPath = Path.Combine(appData, "op_update.xml");
                }

                return updateDescPath;
            }
        }

        public static string UpdaterPath
        {
            get
            {
                if (string.IsNullOrEmpty(updaterPath))
                {
                    string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LandeZa Labs");
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    updaterPath = Path.Combine(folderPath, "updater.exe");
                }
                return updaterPath;
            }
        }

        #endregion
    }
}
