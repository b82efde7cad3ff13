/*
 * View model for the Flickr export dialog that takes the user through sign-in and then collects
 * upload options. ControlState drives the flow: PreAuthenticateCommand sets IsConnecting, the
 * client's UserLoggedIn event moves the state to IsAuthorized or IsAuthenticating,
 * AuthenticateCommand opens the authorization page (IsAuthorizing), and AuthorizeCommand signs in
 * with the typed verification code. Once authorized, the nested FlickrSettingsViewModel loads
 * photo sets and tags. ExportCommand copies the chosen options into the shared export session,
 * saves it to settings and closes the dialog. Error dialogs and close requests go through the MVVM
 * Light Messenger, with this instance as the token.
 */
namespace FlickrExport.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Media;

    using PelveNex.Interfaces;
    using PelveNex.Logger.Extension;
    using PelveNex.UI.Serialization;
    using PelveNex.ViewModel;

    using Solvanex.Export.Common.Interfaces.Upload;
    using Solvanex.Export.Interfaces.Session;
    using Solvanex.Mvvm.Commands;
    using Solvanex.Mvvm.DialogBox;

    using FlickrExport.Exceptions;
    using FlickrExport.Interfaces;
    using FlickrExport.Properties;
    using FlickrExport.Utils;

    using GalaSoft.MvvmLight.Messaging;

    using Res = FlickrExport.Properties.Resources;

    internal class FlickrExportControlViewModel : ViewModelBase
    {
        private readonly IFlickrClient flickrClient;
        private readonly IFlickrExportSession exportSession;
        private readonly IDispatcherHelper dispatcher;

        /// <summary>
        /// This is replaced with a fresh instance on sign-out, so read it through the property
        /// rather than caching it.
        /// </summary>
        private FlickrSettingsViewModel flickrSettingsViewModel;
        private ControlStateEnum controlState;
        private bool canShowAdvancedSettings;
        private string verificationCode;

        private string userName;
        
        #region Constructor

        /// <summary>
        /// All arguments except icon are required. The settings view model is created before events
        /// are registered, and ImageFormats is filled last. SelectedImageFormat reads ImageFormats,
        /// so it cannot be used before construction ends.
        /// </summary>
        public FlickrExportControlViewModel(IFlickrClient flickrClient, IFlickrExportSession exportSession, ImageSource icon, IDispatcherHelper dispatcher)
        {
            if (flickrClient == null)
            {
                throw new ArgumentNullException("flickrClient");
            }
            if (exportSession == null)
            {
                throw new ArgumentNullException("exportSession");
            }
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.flickrClient = flickrClient;
            this.exportSession = exportSession;
            this.dispatcher = dispatcher;

            this.flickrSettingsViewModel = this.CreateFlickrSettingsViewModel();

            this.RegisterEvents();

            this.Icon = icon;

            // Each CanExecute lambda ties a command to one ControlState. PreAuthenticateCommand
            // has no condition and can run in any state.
            this.ExportCommand = new RelayCommand(this.Export, obj => this.ControlState == ControlStateEnum.IsAuthorized);
            this.CloseCommand = new RelayCommand(obj => this.CloseDialog(false));
            this.AuthenticateCommand = new RelayCommand(this.Authenticate, obj => this.ControlState == ControlStateEnum.IsAuthenticating);
            this.AuthorizeCommand = new RelayCommand(this.Authorize, obj => this.ControlState == ControlStateEnum.IsAuthorizing);
            this.SignOutCommand = new RelayCommand(this.SignOut, obj => this.ControlState == ControlStateEnum.IsAuthorized);
            this.PreAuthenticateCommand = new RelayCommand(this.TryAuthenticate);

            this.InitializeImageFormats();
        }

        #endregion

        #region Properties/indexers
     
        public ImageSource Icon { get; private set; }

        public ControlStateEnum ControlState
        {
            get
            {
                return this.controlState;
            }
            set
            {
                if (value != this.controlState)
                {
                    this.controlState = value;
                    this.RaisePropertyChanged(() => this.ControlState);
                }
            }
        }

        public bool CanShowAdvancedSettings
        {
            get
            {
                return this.canShowAdvancedSettings;
            }
            set
            {
                if (this.canShowAdvancedSettings != value)
                {
                    this.canShowAdvancedSettings = value;
                    this.RaisePropertyChanged(() => this.CanShowAdvancedSettings);
                }
            }
        }

        /// <summary>
        /// A code made only of whitespace counts as no code.
        /// </summary>
        public bool HasVerificationCode
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.verificationCode);
            }
        }

        public FlickrSettingsViewModel FlickrSettingsViewModel
        {
            get
            {
                return this.flickrSettingsViewModel;
            }
            private set
            {
                if (this.flickrSettingsViewModel != value)
                {
                    this.flickrSettingsViewModel = value;
                    this.RaisePropertyChanged(() => this.FlickrSettingsViewModel);
                }
            }
        }

        /// <summary>
        /// The getter picks the entry through Single, so the current format must appear exactly
        /// once in ImageFormats. Only Original and Jpeg are listed, so OutputSettings.FormatType
        /// must cast to Jpeg whenever originals are not exported, or the getter throws.
        /// </summary>
        public FlickrImageFormatViewModel SelectedImageFormat
        {
            get
            {
                if (this.exportSession.ExportOriginalImages)
                {
                    return this.ImageFormats.Single(x => x.ImageFormat == FlickrImageFormat.Original);
                }
                else
                {
                    return this.ImageFormats.Single(x => x.ImageFormat == (FlickrImageFormat)this.OutputSettings.FormatType);
                }
            }
            // Choosing Original only sets the session flag and leaves the output format as it was.
            // Any other choice clears the flag and casts the enum value straight into
            // OutputFormatType, so the two enums must share numeric values. VisibleSections is
            // raised because it depends on the same flag.
            set
            {
                if (value.ImageFormat == FlickrImageFormat.Original)
                {
                    this.exportSession.ExportOriginalImages = true;
                }
                else
                {
                    this.exportSession.ExportOriginalImages = false;
                    this.OutputSettings.FormatType = (LandeZa.OpticsPro.Interfaces.OutputSettings.OutputFormatType)value.ImageFormat;
                }

                this.RaisePropertyChanged(() => this.SelectedImageFormat);
                this.RaisePropertyChanged(() => this.VisibleSections);
            }
        }

        public IEnumerable<FlickrImageFormatViewModel> ImageFormats { get; private set; }

        public LandeZa.OpticsPro.Interfaces.OutputSettings.IFileOutputSettings OutputSettings 
        {
            get
            {
                return this.exportSession.OutputSettings;
            }
        }

        public string VerificationCode
        {
            get
            {
                return this.verificationCode;
            }
            set
            {
                if (this.verificationCode != value)
                {
                    this.verificationCode = value;
                    this.RaisePropertyChanged(() => this.VerificationCode);
                    this.RaisePropertyChanged(() => this.HasVerificationCode);
                }
            }
        }

        public string UserName
        {
            get
            {
                return this.userName;
            }
            private set
            {
                if (this.userName != value)
                {
                    this.userName = value;
                    this.RaisePropertyChanged(() => this.UserName);
                }
            }
        }

        /// <summary>
        /// Exporting originals returns 0, so no output-settings sections are shown. Otherwise the
        /// ICC profile, quality, EXIF-removal and resize sections are shown.
        /// </summary>
        public LandeZa.OpticsPro.Interfaces.OutputSettings.OutputSettingsSections VisibleSections
        {
            get
            {
                if (this.exportSession.ExportOriginalImages)
                {
                    return 0;
                }
                else
                {
                    return  LandeZa.OpticsPro.Interfaces.OutputSettings.OutputSettingsSections.IccProfiles |
                            LandeZa.OpticsPro.Interfaces.OutputSettings.OutputSettingsSections.Quality |
                            LandeZa.OpticsPro.Interfaces.OutputSettings.OutputSettingsSections.ExifRemoval |
                            LandeZa.OpticsPro.Interfaces.OutputSettings.OutputSettingsSections.Resize;
                }
            }
        }

        public ICommand PreAuthenticateCommand { get; private set; }

        public RelayCommand AuthorizeCommand { get; private set; }

        public RelayCommand AuthenticateCommand { get; private set; }

        public RelayCommand CloseCommand { get; private set; }

        public RelayCommand ExportCommand { get; private set; }

        public RelayCommand SignOutCommand { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Unsubscribing from the client stops its UserLoggedIn event from reaching this instance
        /// after cleanup. The nested settings view model is cleaned up as well.
        /// </summary>
        public override void Cleanup()
        {
            this.UnregisterEvents();
            this.flickrSettingsViewModel.Cleanup();
            base.Cleanup();
        }

        private void RegisterEvents()
        {
            this.flickrClient.UserLoggedIn += this.OnUserLoggedIn;
        }

        private void UnregisterEvents()
        {
            this.flickrClient.UserLoggedIn -= this.OnUserLoggedIn;
        }

        /// <summary>
        /// The state moves to IsAuthorizing only if opening the page succeeds. After a
        /// FlickrException the state stays IsAuthenticating and the user sees an error dialog.
        /// Other exception types are not caught here.
        /// </summary>
        private void Authenticate(object obj)
        {
            try
            {
                this.flickrClient.OpenAuthWebPage();
                this.ControlState = ControlStateEnum.IsAuthorizing;
            }
            catch (FlickrException ex)
            {
                this.HandleFlickrError(ex, ex.Message);
            }
        }

        /// <summary>
        /// Runs only in IsAuthorizing. A successful SignIn with the verification code moves the
        /// state to IsAuthorized and starts loading photo sets and then tags. A FlickrException
        /// leaves the state unchanged.
        /// </summary>
        private void Authorize(object obj)
        {
            try
            {
                this.flickrClient.SignIn(this.VerificationCode);
                this.ControlState = ControlStateEnum.IsAuthorized;

                // Load flickr datas asynchronously
                this.LoadDataAsync();
            }
            catch (FlickrException ex)
            {
                this.HandleFlickrError(ex, ex.Message);
            }
        }

        /// <summary>
        /// Recipients that registered with this view model as the token receive the close request.
        /// Export passes true, and the close command passes false.
        /// </summary>
        private void CloseDialog(bool dialogResult)
        {
            Messenger.Default.Send(new CloseWindowMessage(dialogResult), this);
        }

        /// <summary>
        /// The chosen options are written into the session before SaveExportSettings serializes it,
        /// so the saved settings include them.
        /// </summary>
        private void Export(object obj)
        {
            this.exportSession.PhotoSet = this.flickrSettingsViewModel.PhotoSet;
            this.exportSession.Tags = this.flickrSettingsViewModel.Tags;            
            this.exportSession.Privacy = this.flickrSettingsViewModel.Privacy;
            this.exportSession.VisibleTo = this.flickrSettingsViewModel.FlickrVisibility;

            this.SaveExportSettings();
            this.CloseDialog(true);
        }

        /// <summary>
        /// If errorMessage is null, the exception's own message is shown instead. The dialog
        /// message is sent with this view model as the token.
        /// </summary>
        private void HandleFlickrError(Exception error, string errorMessage)
        {
            Log.Helper.Flickr().Error(error, errorMessage);

            LandeZaDialogMessage message = new LandeZaDialogMessage(errorMessage ?? error.Message);

            Messenger.Default.Send(message, this);
        }

        /// <summary>
        /// If any export item is raw, the Original entry is added disabled, with a tooltip that
        /// explains why. For example, with three items where one is raw, only Jpeg can be picked.
        /// Cast throws if an export item is not an IPhotoUploadExportItem.
        /// </summary>
        private void InitializeImageFormats()
        {
            IList<FlickrImageFormatViewModel> imageFormats = new List<FlickrImageFormatViewModel>();
            if (this.exportSession.ExportItems.Cast<IPhotoUploadExportItem>().Any(x => x.IsRaw))
            {
                imageFormats.Add(new FlickrImageFormatViewModel(FlickrImageFormat.Original, false, Res.RawCannotBeExportedToFlickr));
            }
            else
            {
                imageFormats.Add(new FlickrImageFormatViewModel(FlickrImageFormat.Original));
            }

            imageFormats.Add(new FlickrImageFormatViewModel(FlickrImageFormat.Jpeg));
            this.ImageFormats = imageFormats;
        }

        private void LoadDataAsync()
        {
            this.flickrSettingsViewModel.LoadDataAsync();
        }

        private void SaveExportSettings()
        {
            // FileOutputSettings is passed as an extra known type so that the concrete output
            // settings object held by the session can be serialized.
            Settings.Default.ExportSettings = SerializationHelper.Serialize(this.exportSession, new[] { typeof(LandeZa.OpticsPro.OutputSettings.FileOutputSettings) });
            Settings.Default.Save();
        }

        /// <summary>
        /// The old settings view model is cleaned up before it is replaced, which unhooks it from
        /// the client's load events. The session's output settings are then reset.
        /// SelectedImageFormat and OutputSettings are raised because both getters read through the
        /// session, which has just changed.
        /// </summary>
        private void SignOut(object obj)
        {
            this.flickrClient.SignOut();

            this.VerificationCode = null;
            this.UserName = null;
            this.flickrSettingsViewModel.Cleanup();
            this.FlickrSettingsViewModel = this.CreateFlickrSettingsViewModel();
            this.exportSession.InitializeOutputSettings();

            this.ControlState = ControlStateEnum.IsAuthenticating;
            this.CanShowAdvancedSettings = false;

            this.RaisePropertyChanged(() => this.SelectedImageFormat);
            this.RaisePropertyChanged(() => this.OutputSettings);
        }

        /// <summary>
        /// In this class only OnUserLoggedIn moves the state out of IsConnecting.
        /// </summary>
        private void TryAuthenticate(object obj)
        {
            this.ControlState = ControlStateEnum.IsConnecting;
            this.flickrClient.TryAuthenticateAsync();
        }

        #region Event raisers

        /// <summary>
        /// A non-empty name means the user is signed in: the state becomes IsAuthorized and data
        /// loading starts. A null or empty name sends the dialog back to IsAuthenticating.
        /// RaiseCanExecuteChanged refreshes the matching button.
        /// </summary>
        private void OnUserLoggedIn(string newUserName)
        {
            this.UserName = newUserName;
            if (!string.IsNullOrEmpty(newUserName))
            {
                this.ControlState = ControlStateEnum.IsAuthorized;
                this.SignOutCommand.RaiseCanExecuteChanged();

                // Load flickr datas asynchronously
                this.LoadDataAsync();
            }
            else
            {
                this.ControlState = ControlStateEnum.IsAuthenticating;
                this.AuthenticateCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        /// <summary>
        /// Passing this as the messenger token sends the settings view model's error dialogs to the
        /// same recipients as this view model's own. Only visibility and privacy are seeded from
        /// the session. Photo set and tags start empty.
        /// </summary>
        private FlickrSettingsViewModel CreateFlickrSettingsViewModel()
        {
            return new FlickrSettingsViewModel(this.flickrClient, this.dispatcher, this)
            {
                FlickrVisibility = this.exportSession.VisibleTo,
                Privacy = this.exportSession.Privacy
            };
        }
        #endregion Methods
    }
}
