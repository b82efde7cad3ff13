/*
 * Downloads one file from a given URI with WebClient, shows progress through bindable properties
 * and reports the outcome. On load it picks a target path, either a temp subfolder in silent mode
 * or a folder the user chooses, in both cases under a Version subfolder. It then deletes any
 * leftover file at that path and starts an asynchronous download. The completion handler deletes
 * the file on error or cancel, shows an error message unless the download was canceled, sets
 * Result on success and closes the window. Version must be set before the window loads because the
 * path is built then.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using PelveNex.DataBinding.Extensions;
using PelveNex.Logger.Extension;
using System.Windows.Forms;
using Resources = LandeZa.OpticsPro.Properties.Resources;
using PelveNex.UI;
using Solvanex.UI.DialogBox;
using LandeZa.OpticsPro.DopCommon;
using System.Globalization;
namespace LandeZa.OpticsPro.UI
{
    public partial class ProgressWindow : Window, INotifyPropertyChanged
    {
        private string updatePath = "";
        string m_strSourceUri;
        private string version = "";
        private bool isSilentDownload = true;
        WebClient wc;
        bool result;
        bool canceled;
        /// <summary>
        /// Counts progress callbacks so that only some of them update the bound properties.
        /// </summary>
        long updateCounter;
        int progressPercent = 0;
        long bytesReceived;
        long totalBytesToReceive;

        public event PropertyChangedEventHandler PropertyChanged;
        
        public ProgressWindow(string i_strSourceUri, bool silent)
        {
            m_strSourceUri = i_strSourceUri;
            isSilentDownload = silent;
            InitializeComponent();
            // The window is its own binding source, so the progress properties below drive the UI.
            DataContext = this;
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadUpdater();
        }
        /// <summary>
        /// Returns string.Empty when there is no source URI and null when the user gives up
        /// choosing a folder. Otherwise it returns folder/Version/file name, e.g. in silent mode
        /// Temp\LandeZa Labs\&lt;Version&gt;\&lt;last segment of the URI&gt;.
        /// </summary>
        private string BuildTargetFile(bool i_bCreateDir)
        {
            if (string.IsNullOrEmpty(m_strSourceUri))
            {
                return string.Empty;
            }
            string dir = null;
            if(isSilentDownload)
            {
                dir = System.IO.Path.Combine(Path.GetTempPath(), "LandeZa Labs");
                dir = Path.Combine(dir, version);                
            }
            else
            {
                // Reopens the folder dialog until a folder is picked. Answering No to the cancel
                // confirmation loops back to the dialog; answering Yes returns null.
                do
                {
                    dir = SelectDownloadFolder();
                    if (dir == null)
                    {
                        if (LandeZaMessageBoxResult.Yes == LandeZaMessageBox.Show(Properties.Resources.CancelDownloadConfirmation,
                                          Properties.Resources.CancelDownloadConfirmation_Title,
                                          LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.No))
                        {
                            return null;
                        }  
                    }
                } while (dir == null);
                dir = Path.Combine(dir, version);
            }
                   
            if (!Directory.Exists(dir))
            {
                // The folder is created only when the caller asks for it.
                if (i_bCreateDir)
                {
                    Directory.CreateDirectory(dir);
                }
            }

            string file = System.IO.Path.GetFileName(m_strSourceUri);

            dir = Path.Combine(dir, file);

            return dir;
        }

        private string SelectDownloadFolder()
        {
            FolderBrowserDialog folder = new FolderBrowserDialog();
            folder.SelectedPath = string.Empty;
            folder.RootFolder = Environment.SpecialFolder.Desktop;
            folder.ShowNewFolderButton = true;
            folder.Description = Properties.Resources.SelectDownloadFolder;

            System.Windows.Forms.DialogResult result = folder.ShowDialog();

            // OK with an empty path is treated like a cancel.
            if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(folder.SelectedPath))
                return folder.SelectedPath;
            return null;
        }

        private void DownloadUpdater()
        {
            updatePath = BuildTargetFile(true);
            // Null means the user canceled folder selection, so the window closes without
            // downloading.
            if (updatePath == null)
            {
                Close();
                return;
            }

            // A leftover file from an earlier attempt is removed first. If the delete throws
            // IOException, it is only logged and the download still starts.
            if (File.Exists(updatePath))
            {
                //previous download failed or not :                
                try
                {
                    var file = new FileInfo(updatePath);
                    if (file.IsReadOnly)
                        file.IsReadOnly = false;
                    File.Delete(updatePath);
                }
                catch (IOException)
                {
                    Log.Helper.OpticsPro().Info("Can't Delete file :{0}", updatePath); // may need to wait release of file
                }
            }


            wc = new WebClient();

            wc.DownloadProgressChanged += wc_DownloadProgressChanged;
            wc.DownloadFileCompleted += wc_DownloadFileCompleted;

            Uri uri = new Uri(m_strSourceUri);
            if (uri != null)
                wc.DownloadFileAsync(uri, updatePath);
        }

        public string UpdatePath
        {
            get { return updatePath; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public bool Result
        {
            get { return result; }
            set { result = value; }
        }

        private void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A failed or canceled download deletes the partial file. Only errors show a message;
            // a cancel closes silently.
            if (e.Cancelled || e.Error != null)
            {
                if (File.Exists(updatePath))
                {
                    //previous download failed or not :
                    try
                    {
                        var file = new FileInfo(updatePath);
                        if (file.IsReadOnly)
                            file.IsReadOnly = false;
                        File.Delete(updatePath);
                    }
                    catch (IOException)
                    {
                        Log.Helper.OpticsPro().Info("Can't Delete file :{0}", updatePath); // may need to wait release of file
                    }
                }
                if (!e.Cancelled)
                {
                    LandeZaMessageBox.Show(Properties.Resources.Update_Error, Title,
                              LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error,
                              LandeZaMessageBoxResult.Ok);
                }
                Close();
            }
            else
            {
                // Result becomes true only on a clean completion, and Close then triggers
                // Window_Closing.
                Result = true;
                Close();
            }
        }

        /// <summary>
        /// Returns false when there is no path or the file is missing. Otherwise it starts the file
        /// with " -l " plus the two-letter code of the preferred language, e.g. "fr-FR" gives " -l
        /// fr".
        /// </summary>
        public bool LaunchDownloaded()
        {
            if (string.IsNullOrEmpty(updatePath))
                return false;
            if (!File.Exists(updatePath))
                return false;
            Log.Helper.OpticsPro().Info("Check for update Launch DM:\n{0}", updatePath);
            return ProcessHelper.TryStart(updatePath, 
                                          " -l " + CultureInfo.GetCultureInfo(Properties.Settings.Default.PrefsLanguage).TwoLetterISOLanguageName);
        }

        void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Callbacks 0, 5, 10 and so on update the bindings, so one in five reaches the UI and
            // the last values shown may lag slightly.
            if (updateCounter == 0 || (updateCounter % 5) == 0)
            {
                ProgressPercent = e.ProgressPercentage;
                BytesReceived = e.BytesReceived;
                TotalBytesToReceive = e.TotalBytesToReceive;
            }
            updateCounter++;
        }

        public int ProgressPercent
        {
            get { return progressPercent; }
            set
            {
                progressPercent = value;
                PropertyChanged.Notify(() => ProgressPercent);
            }
        }

        public long BytesReceived
        {
            get { return bytesReceived; }
            set
            {
                bytesReceived = value;
                PropertyChanged.Notify(() => BytesReceived);
            }
        }

        public long TotalBytesToReceive
        {
            get { return totalBytesToReceive; }
            set
            {
                totalBytesToReceive = value;
                PropertyChanged.Notify(() => TotalBytesToReceive);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Any close sets canceled, including the close after a successful download, so callers
            // should use Result to tell success from abort.
            canceled = true;
            if (wc != null)
                wc.CancelAsync();
            // show main window
            Dispatcher.BeginInvoke( new Action( ShowMainWin));
        }

        /// <summary>
        /// Queued through the dispatcher so that it runs after closing completes.
        /// </summary>
        private void ShowMainWin()
        {
            Window winOwner = Owner != null ? Owner : System.Windows.Application.Current.MainWindow;
            if (winOwner != null)
            {
                if (winOwner.WindowState == WindowState.Minimized)
                {
                    winOwner.WindowState = WindowState.Normal;
                }
                winOwner.BringIntoView();
                winOwner.Activate();
                // Toggling Topmost twice leaves it at its original value while pushing the owner
                // in front of other windows.
                winOwner.Topmost = !winOwner.Topmost;
                winOwner.Topmost = !winOwner.Topmost;
            }
        }

        private void CancelQuery(object sender, RoutedEventArgs e)
        {
            // CancelAsync completes the download as cancelled, and the completion handler then
            // closes the window without an error message.
            canceled = true;
            if (wc != null)
                wc.CancelAsync();
        }

        public bool Canceled
        {
            get { return canceled; }
        }
    }
}
