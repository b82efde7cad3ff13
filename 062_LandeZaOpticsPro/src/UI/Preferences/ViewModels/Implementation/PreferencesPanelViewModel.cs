/*
 * Drives the general preferences panel. It exposes the UI settings, sidecar, database and output
 * settings view models, a FAQ link, a command that browses for the database folder and a command
 * that opens a link. Folder browsing goes out as a dialog message on the messenger, and the
 * callback in that message stores the chosen path in the database service's FolderBDD. Links are
 * handed to ProcessHelper to start. Save and Cleanup pass through to the children, and Cleanup
 * ends with the base class.
 */
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
    using System;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using LandeZa.OpticsPro.DopCommon.Helpers;
    using LandeZa.OpticsPro.Properties;
    using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
    using PelveNex;
    using PelveNex.ViewModel;
    using Solvanex.Mvvm.Commands;
    using GalaSoft.MvvmLight.Messaging;
    using Solvanex.Mvvm.DialogBox;

    public class PreferencesPanelViewModel : PreferencesViewModel, IPreferencesPanelViewModel
    {
        private readonly IUISettingsViewModel uiSettings;

        private readonly ISidecarServiceViewModel sidecarService;

        private readonly IDatabaseServiceViewModel databaseService;

        private readonly IMessenger messenger;

        private readonly ICommand browseFolderBddCommand;

        private readonly ICommand requestNavigateCommand;

        private readonly IOutputSettingsManagerViewModel outputSettingsManager;

        /// <summary>
        /// Falls back to MVVM Light's Messenger.Default for the dialog request.
        /// </summary>
        public PreferencesPanelViewModel(IUISettingsViewModel uiSettings, ISidecarServiceViewModel sidecarService, IDatabaseServiceViewModel databaseService, IOutputSettingsManagerViewModel outputSettingsManager)
            : this(uiSettings, sidecarService, databaseService, outputSettingsManager, Messenger.Default)
        {
        }

        /// <summary>
        /// All five arguments are null-checked before any is stored. When several are null, the
        /// order of the checks decides which parameter name the ArgumentNullException reports.
        /// </summary>
        public PreferencesPanelViewModel(IUISettingsViewModel uiSettings, ISidecarServiceViewModel sidecarService, IDatabaseServiceViewModel databaseService,
            IOutputSettingsManagerViewModel outputSettingsManager, IMessenger messenger)
        {
            if (uiSettings == null)
            {
                throw new ArgumentNullException("uiSettings");
            }

            if (sidecarService == null)
            {
                throw new ArgumentNullException("sidecarService");
            }

            if (databaseService == null)
            {
                throw new ArgumentNullException("databaseService");
            }

            if (messenger == null)
            {
                throw new ArgumentNullException("messenger");
            }

            if (outputSettingsManager == null)
            {
                throw new ArgumentNullException("outputSettingsManager");
            }

            this.outputSettingsManager = outputSettingsManager;
            this.uiSettings = uiSettings;
            this.sidecarService = sidecarService;
            this.databaseService = databaseService;
            this.messenger = messenger;
            this.browseFolderBddCommand = new RelayCommand((o) => this.BrowseFolderBdd());
            // The generic form hands the command parameter to RequestNavigate as a Uri.
            this.requestNavigateCommand = new RelayCommand<Uri>(RequestNavigate);
        }

        public IUISettingsViewModel UISettings
        {
            get
            {
                return uiSettings;
            }
        }

        public ISidecarServiceViewModel SidecarService
        {
            get
            {
                return sidecarService;
            }
        }

        public IDatabaseServiceViewModel DatabaseService
        {
            get
            {
                return databaseService;
            }
        }

        public Uri WebFaqLink
        {
            // A new Uri is built from the resource string on every read. The Uri constructor
            // throws UriFormatException if that string is not a valid absolute URI.
            get { return new Uri(Resources.Web_FAQLink); }
        }

        public ICommand BrowseFolderBddCommand
        {
            get
            {
                return browseFolderBddCommand;
            }
        }

        public ICommand RequestNavigateCommand
        {
            get
            {
                return requestNavigateCommand;
            }
        }

        public IOutputSettingsManagerViewModel OutputSettingsManager
        {
            get { return outputSettingsManager; }
        }

        /// <summary>
        /// Saves output settings, database and UI settings in that order. The sidecar service has
        /// no Save call here, and an exception stops the saves after it.
        /// </summary>
        public override void Save()
        {
            this.OutputSettingsManager.Save();
            this.DatabaseService.Save();
            this.UISettings.Save();
        }

        /// <summary>
        /// Opens at the desktop root with the current FolderBDD preselected and a localized
        /// description. Nothing changes until the callback assigns the selected path.
        /// </summary>
        public void BrowseFolderBdd()
        {
            var message = new FolderBrowserDialogMessage(this, BrowseFolderBddCallback);
            message.Dialog.Description = LandeZa.OpticsPro.Properties.Resources.DatabaseFolderBrowserDesc;
            message.Dialog.RootFolder = Environment.SpecialFolder.Desktop;
            message.Dialog.SelectedPath = this.DatabaseService.FolderBDD;
            this.messenger.Send(message);
        }

        /// <summary>
        /// AbsoluteUri needs a non-null absolute Uri. A null argument throws
        /// NullReferenceException, and a relative Uri throws InvalidOperationException before
        /// TryStart is reached.
        /// </summary>
        public void RequestNavigate(Uri uri)
        {
            ProcessHelper.Instance.TryStart(uri.AbsoluteUri);
        }

        public override void Cleanup()
        {
            // The four children are cleaned up first, so the panel's own base cleanup runs last.
            Cleanup(this.UISettings as ViewModelBase);
            Cleanup(this.SidecarService as ViewModelBase);
            Cleanup(this.DatabaseService as ViewModelBase);
            Cleanup(this.OutputSettingsManager as ViewModelBase);
            base.Cleanup();
        }

        private void BrowseFolderBddCallback(string selectedPath)
        {
            this.DatabaseService.FolderBDD = selectedPath;
        }
    }
}
