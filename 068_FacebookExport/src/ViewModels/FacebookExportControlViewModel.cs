/*
 * Drives the Facebook export dialog. It tracks login status through the client's sign-in events
 * and through a background check of existing authentication, and it exposes commands whose
 * availability follows that status. It also lets the user choose between exporting original images
 * and JPEG output. A child FacebookSettingsViewModel loads albums once the user is authorized and
 * is replaced after sign-out. Export copies the chosen album into the session, serializes the
 * session into application settings and closes the dialog with a true result; Cleanup cancels
 * pending operations and detaches client events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Mvvm.Commands;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using FacebookExport.Interfaces;
using FacebookExport.Properties;
using FacebookExport.Utils;
using PelveNex.UI.Serialization;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Resources = FacebookExport.Properties.Resources;

namespace FacebookExport.ViewModels
{
    internal class FacebookExportControlViewModel : ViewModelBase
    {
        #region construction

        /// <summary>
        /// Each kind of operation has its own token source. ResetToken cancels the previous one of
        /// the same kind before a restart, and CancelTasks cancels all three during cleanup.
        /// </summary>
        private CancellationTokenSource signInCancellationToken = new CancellationTokenSource();
        private CancellationTokenSource signOutCancellationToken = new CancellationTokenSource();
        private CancellationTokenSource checkSignInCancellationToken = new CancellationTokenSource();

        public FacebookExportControlViewModel(
            IFacebookClient facebookClient,
            IFacebookExportSession exportSession,
            ImageSource icon,
            IDispatcherHelper dispatcher)
        {
            if (facebookClient == null)
            {
                throw new ArgumentNullException("facebookClient");
            }

            if (exportSession == null)
            {
                throw new ArgumentNullException("exportSession");
            }

            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.facebookClient = facebookClient;
            this.exportSession = exportSession;
            this.dispatcher = dispatcher;

            this.facebookSettingsViewModel = CreateFacebookSettingsViewModel();
            RegisterEvents();

            this.Icon = icon;

            // Export and LogOut are enabled only while Authorized, and LogIn whenever the status
            // is not Authorized, including Connecting. Close and AutoLogIn are always enabled.
            this.ExportCommand = new RelayCommand(
                this.Export,
                obj => this.LoginStatus == LoginStatus.Authorized);
            this.CloseCommand = new RelayCommand(
                obj => this.CloseDialog(false));
            this.LogInCommand = new RelayCommand(
                obj => this.StartSignInTask(),
                obj => this.LoginStatus != LoginStatus.Authorized);
            this.LogOutCommand = new RelayCommand(
                obj => this.StartSignOutTask(),
                obj => this.LoginStatus == LoginStatus.Authorized);
            this.AutoLogInCommand = new RelayCommand(
                obj => this.StartCheckSignInTask());

           // Must come after the session is stored, because it reads exportSession.ExportItems,
           // and before anything reads SelectedImageFormat, which searches ImageFormats.
           InitializeImageFormats();
        }

        public ImageSource Icon { get; private set; }
        #endregion

        #region public properties

        public LoginStatus LoginStatus
        {
            get { return loginStatus; }
            set
            {
                // Command availability is re-evaluated on the UI thread through the dispatcher,
                // because this setter also runs on the background task started by
                // StartCheckSignInTask.
                if (loginStatus != value)
                {
                    loginStatus = value;
                    RaiseCommandsCanExecute();
                    RaisePropertyChanged(() => LoginStatus);
                }
            }
        }

        public bool CanShowAdvancedSettings
        {
            get { return canShowAdvancedSettings; }
            set
            {
                if (canShowAdvancedSettings != value)
                {
                    canShowAdvancedSettings = value;
                    RaisePropertyChanged(() => CanShowAdvancedSettings);
                }
            }
        }

        public FacebookSettingsViewModel FacebookSettingsViewModel
        {
            get { return facebookSettingsViewModel; }
            private set
            {
                if (facebookSettingsViewModel != value)
                {
                    facebookSettingsViewModel = value;
                    RaisePropertyChanged(() => FacebookSettingsViewModel);
                }
            }
        }

        /// <summary>
        /// Original is represented by the session's ExportOriginalImages flag, not by the output
        /// format. Any other entry is found by casting OutputSettings.FormatType to
        /// FacebookImageFormat, so that value has to match exactly one entry or Single throws.
        /// Setting a non-Original entry clears the flag and writes the format back with the reverse
        /// cast.
        /// </summary>
        public FacebookImageFormatViewModel SelectedImageFormat
        {
            get
            {
                if (exportSession.ExportOriginalImages)
                {
                    return ImageFormats.Single(x => x.ImageFormat == FacebookImageFormat.Original);
                }

                return ImageFormats.Single(x => x.ImageFormat == (FacebookImageFormat)OutputSettings.FormatType);
            }
            set
            {
                if (value.ImageFormat == FacebookImageFormat.Original)
                {
                    exportSession.ExportOriginalImages = true;
                }
                else
                {
                    exportSession.ExportOriginalImages = false;
                    OutputSettings.FormatType = (OutputFormatType)value.ImageFormat;
                }
                // VisibleSections depends on ExportOriginalImages, so it is raised together with
                // the selection.
                RaisePropertyChanged(() => SelectedImageFormat);
                RaisePropertyChanged(() => VisibleSections);
            }
        }

        public IEnumerable<FacebookImageFormatViewModel> ImageFormats { get; private set; }

        public IFileOutputSettings OutputSettings => exportSession.OutputSettings;

        public string UserName
        {
            get { return userName; }
            private set
            {
                if (userName != value)
                {
                    userName = value;
                    RaisePropertyChanged(() => UserName);
                }
            }
        }

        public OutputSettingsSections VisibleSections
        {
            // Originals are sent unchanged, so no output sections are shown. Choosing JPEG yields
            // Format | Quality.
            get { return exportSession.ExportOriginalImages ? OutputSettingsSections.None : OutputSettingsSections.Format | OutputSettingsSections.Quality; }
        }
        #endregion

        #region commands

        public ICommand AutoLogInCommand { get; private set; }
        public RelayCommand LogInCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }
        public RelayCommand ExportCommand { get; private set; }
        public RelayCommand LogOutCommand { get; private set; }

        #endregion

        #region IDisposable

        /// <summary>
        /// Pending operations are cancelled and the SignedIn and SignInFailed handlers are detached
        /// before the child view model is cleaned up, so the client's events no longer reach this
        /// instance.
        /// </summary>
        public override void Cleanup()
        {
            CancelTasks();
            UnregisterEvents();

            this.facebookSettingsViewModel.Cleanup();

            base.Cleanup();
        }

        #endregion

        #region events handling

        private void RegisterEvents()
        {
            facebookClient.SignedIn += OnLoggedIn;
            facebookClient.SignInFailed += OnLoginFailed;
        }

        private void UnregisterEvents()
        {
            facebookClient.SignedIn -= OnLoggedIn;
            facebookClient.SignInFailed -= OnLoginFailed;
        }
        #endregion

        #region private methods

        private void StartSignInTask()
        {
            // The final status is not set here. It comes from the SignedIn or SignInFailed event;
            // the continuation below only deals with faults.
            LoginStatus = LoginStatus.Connecting;

            ResetToken(ref signInCancellationToken);

            // Whatever the outcome, the continuation asks for the main window to be activated.
            // Only a faulted task is reported, using the innermost exception and its message; a
            // cancelled one is not.
            facebookClient.SignInAsync(signInCancellationToken.Token)
                .ContinueWith(t =>
                {
                    this.BringMainWindowToFront();
                    if (t.IsFaulted)
                    {
                        Exception exception = t.Exception.GetBaseException();
                        this.HandleFacebookError(exception, exception.Message);
                    }
                });
        }

        /// <summary>
        /// The caller is not blocked while sign-out runs. After it completes, the album list and
        /// output settings are reset to defaults for the next user.
        /// </summary>
        private async void StartSignOutTask()
        {
            LoginStatus = LoginStatus.Connecting;
            ResetToken(ref signOutCancellationToken);
            try
            {
                await facebookClient.SignOutAsync(signOutCancellationToken.Token);
            }
            catch (Exception exception)
            {
                this.HandleFacebookError(exception, exception.Message);
                // Going back to Authorized keeps LogOut and Export available, so the user can
                // retry sign-out.
                this.LoginStatus = LoginStatus.Authorized;
                return;
            }
            UserName = null;
             
            // A fresh settings view model drops the previous user's albums; it is built with
            // exportSession.Album as the album to reselect.
            this.FacebookSettingsViewModel = CreateFacebookSettingsViewModel();
            exportSession.InitializeOutputSettings();
            this.LoginStatus = LoginStatus.NotAuthorized;
            CanShowAdvancedSettings = false;
            // InitializeOutputSettings changes the session values behind these two properties, so
            // both bindings are refreshed.
            RaisePropertyChanged(() => SelectedImageFormat);
            RaisePropertyChanged(() => OutputSettings);
        }

        private void StartCheckSignInTask()
        {
            this.LoginStatus = LoginStatus.Connecting;
            ResetToken(ref checkSignInCancellationToken);
            // CheckSignedIn runs on a thread-pool task. A ResetToken or CancelTasks call made
            // before the task starts prevents it from running.
            Task.Factory.StartNew(this.CheckSignedIn, checkSignInCancellationToken.Token);
        }

        /// <summary>
        /// The parameter is passed by ref so the field itself is replaced. Cancelling first signals
        /// any operation still holding the old token; for example, a second LogIn cancels the first
        /// SignInAsync call's token.
        /// </summary>
        private void ResetToken(ref CancellationTokenSource cancellationToken)
        {
            cancellationToken.Cancel();
            cancellationToken = new CancellationTokenSource();
        }

        private void CancelTasks()
        {
            signInCancellationToken.Cancel();
            signOutCancellationToken.Cancel();
            checkSignInCancellationToken.Cancel();
        }

        /// <summary>
        /// The view model itself is the messenger token, so only recipients registered for this
        /// instance react. True marks a completed export, false a plain close.
        /// </summary>
        private void CloseDialog(bool dialogResult)
        {
            Messenger.Default.Send(new CloseWindowMessage(dialogResult), this);
        }

        private void Export(object obj)
        {
            // SelectedAlbum is only assigned once albums have loaded, in
            // FacebookSettingsViewModel.InitializeAlbums.
            exportSession.Album = facebookSettingsViewModel.SelectedAlbum.Model;
            this.SaveExportSettings();
            this.CloseDialog(true);
        }

        private void HandleFacebookError(Exception error, string errorMessage)
        {
            // The error is logged first; the message box is then sent through the messenger on the
            // UI thread, addressed with this instance as token.
            Log.Helper.Facebook().Error(error, errorMessage);

            dispatcher.DispatchSync(
                () =>
                {
                    // A null errorMessage falls back to the exception's own message.
                    var landeZaMessageBoxResult = new LandeZaDialogMessage(
                        errorMessage ?? error.Message,
                        LandeZaMessageBoxButton.Ok,
                        LandeZaMessageBoxImage.Error,
                        null);
                    Messenger.Default.Send(landeZaMessageBoxResult, this);
                },
                DispatcherPriority.Normal);
        }

        private void InitializeImageFormats()
        {
            // The list always holds two entries, Original first and then Jpeg.
            IList<FacebookImageFormatViewModel> imageFormatViewModels = new List<FacebookImageFormatViewModel>();

            // Every export item is cast to IPhotoUploadExportItem. If any of them is raw, Original
            // stays listed but is disabled, with a tooltip giving the reason.
            if (exportSession.ExportItems.Cast<IPhotoUploadExportItem>().Any(x => x.IsRaw))
            {
                imageFormatViewModels.Add(
                    new FacebookImageFormatViewModel(FacebookImageFormat.Original, false, Resources.RawCannotBeExportedToFacebook));
            }
            else
            {
                imageFormatViewModels.Add(
                    new FacebookImageFormatViewModel(
                        FacebookImageFormat.Original));
            }
            imageFormatViewModels.Add(new FacebookImageFormatViewModel(FacebookImageFormat.Jpeg));

            this.ImageFormats = imageFormatViewModels;
        }

        private void LoadDataAsync()
        {
            facebookSettingsViewModel.LoadDataAsync();
        }

        private void SaveExportSettings()
        {
            // The extra types are the concrete classes behind the session's output settings and
            // album interfaces, handed to the serializer. Save then persists the resulting string.
            Settings.Default.ExportSettings = SerializationHelper.Serialize(
                    exportSession,
                    new[]
                    {
                        typeof (LandeZa.OpticsPro.OutputSettings.FileOutputSettings),
                        typeof (Models.FacebookAlbum),
                        typeof (Models.FacebookDefaultAlbum)
                    });
            Settings.Default.Save();
        }
        #endregion

        #region private event receivers

        /// <summary>
        /// Reuses the same handlers as the client's SignedIn and SignInFailed events, so the
        /// automatic check and an interactive sign-in set the status the same way.
        /// </summary>
        private void CheckSignedIn()
        {
            if (facebookClient.IsAuthenticated)
            {
                OnLoggedIn();
            }
            else
            {
                OnLoginFailed();
            }
        }

        private void OnLoginFailed()
        {
            LoginStatus = LoginStatus.NotAuthorized;
        }

        private void OnLoggedIn()
        {
            // Authorized is set and album loading starts only when the client reports a non-empty
            // Identity; an empty one raises an exception instead.
            UserName = facebookClient.Identity;

            if (!String.IsNullOrEmpty(UserName))
            {
                LoginStatus = LoginStatus.Authorized;
                this.LoadDataAsync();
            }
            else
            {
                throw new Exception("Facebook loggin failed, no user name.");
            }
        }
        #endregion

        #region private methods

        private void BringMainWindowToFront()
        {
            var activateWindowMessage = new ActivateMainWindowMessage();
            // Unlike this class's other messages, this one is sent without a token.
            Messenger.Default.Send(activateWindowMessage);
        }

        private FacebookSettingsViewModel CreateFacebookSettingsViewModel()
        {
            // The session's current album becomes the album to reselect. This instance is passed
            // as messenger token so the child's error dialogs reach the same recipients as this
            // one's.
            return new FacebookSettingsViewModel(
                facebookClient, 
                dispatcher,
                exportSession.Album,
                this);
        }

        private void RaiseCommandsCanExecute()
        {
            dispatcher.DispatchSync(
                () =>
                {
                    LogInCommand.RaiseCanExecuteChanged();
                    LogOutCommand.RaiseCanExecuteChanged();
                    ExportCommand.RaiseCanExecuteChanged();
                },
                DispatcherPriority.Normal);
        }
        #endregion

        private readonly IFacebookClient facebookClient;
        private readonly IFacebookExportSession exportSession;
        private readonly IDispatcherHelper dispatcher;

        /// <summary>
        /// This field is replaced on each sign-out, which is why it is exposed through a property
        /// that raises a change.
        /// </summary>
        private FacebookSettingsViewModel facebookSettingsViewModel;
        private LoginStatus loginStatus;
        private bool canShowAdvancedSettings;
        private string userName;
    }
}
