/*
 * View model for a manual activation dialog whose commands only raise events for subscribers.
 * ShowExportLicenseRequestDialog and ShowImportLicenseDialog build a save or open file dialog from
 * the activation service's license extension. They send it through the default Messenger with this
 * instance as token. The chosen path comes back through ExportLicenseRequestFileSelected or
 * ImportLicenseFileSelected. Cleanup drops every subscriber, and from then on commands and file
 * callbacks invoke nothing.
 */
using System;
using System.Windows.Input;
using Solvanex.Mvvm;
using Solvanex.Mvvm.DialogBox;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;

namespace LandeZa.OpticsPro.Activation.UI
{
    public class ManualActivationDialogViewModel : CommonViewModel
    {
        #region Fields

        /// <summary>
        /// Resolved in the constructor only outside design mode; both Show methods read
        /// LicenseExtension from it.
        /// </summary>
        private readonly IActivationService activationService;

        #endregion

        #region Constructors and Destructors

        public ManualActivationDialogViewModel()
        {
            // Each lambda reads the event field when the command runs, not when it is built, so
            // handlers subscribed after construction are still raised.
            SaveCommand = new RelayCommand(() => OnCommandFired(ExportLicenseRequestDialog));
            SubmitCommand = new RelayCommand(() => OnCommandFired(ImportLicenseFileDialog));
            CancelCommand = new RelayCommand(() => OnCommandFired(CancelDialog));
            HyperLinkCommand = new RelayCommand<Uri>(OnHyperlinkFired);

            // Skipped in the designer so design-time instances are created without the service
            // locator; activationService then stays null.
            if (!IsInDesignMode)
            {
                activationService = Services.Helper.ServiceLocator().TryGetModule<IActivationService>();
            }
        }

        #endregion

        #region Public Properties

        public string ActivationCode { get; set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand SubmitCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand HyperLinkCommand { get; private set; }

        #endregion

        #region Events

        public event EventHandler CancelDialog;

        public event EventHandler ImportLicenseFileDialog;

        public event EventHandler ExportLicenseRequestDialog;

        public event Action<ManualActivationDialogViewModel, string> ExportLicenseRequestFileSelected;

        public event Action<ManualActivationDialogViewModel, string> ImportLicenseFileSelected;

        public event Action<Uri> HyperLinkDialog;

        #endregion

        #region Public Methods

        /// <summary>
        /// Clears every event so the view model keeps no references to its subscribers; a later
        /// command or file callback finds a null handler and does nothing.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            ExportLicenseRequestDialog = null;
            ImportLicenseFileDialog = null;
            CancelDialog = null;
            HyperLinkDialog = null;
            ExportLicenseRequestFileSelected = null;
            ImportLicenseFileSelected = null;
        }

        public void ShowExportLicenseRequestDialog(string sampleFile)
        {
            // The callback's second argument is passed on as the selected path, and the event
            // field is read only when the callback runs; sending with this instance as token
            // limits delivery to recipients registered with this view model.
            var message = new ShowDialogMessage<SaveFileDialog>(this, (d, s) => OnLicenseFileSelected(ExportLicenseRequestFileSelected, s));
            message.Instance.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // RestoreDirectory puts the working directory back after the dialog closes;
            // OverwritePrompt asks before an existing file is replaced.
            message.Instance.RestoreDirectory = true;
            message.Instance.OverwritePrompt = true;
            message.Instance.DefaultExt = activationService.LicenseExtension;
            // Built as "License (*ext)|*ext", so an extension ".lic" gives "License
            // (*.lic)|*.lic"; the extension needs its leading dot for the pattern to match files.
            message.Instance.Filter = string.Format("{0} (*{1})|*{1}", "License", activationService.LicenseExtension);
            message.Instance.FilterIndex = 0;
            // Pre-fills the file name box with the suggested name.
            message.Instance.FileName = sampleFile;

            Messenger.Default.Send(message, this);
        }

        public void ShowImportLicenseDialog()
        {
            var message = new ShowDialogMessage<OpenFileDialog>(this, (d, s) => OnLicenseFileSelected(ImportLicenseFileSelected, s));
            message.Instance.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            message.Instance.RestoreDirectory = true;
            // Only an existing file can be confirmed in the open dialog.
            message.Instance.CheckFileExists = true;
            message.Instance.DefaultExt = activationService.LicenseExtension;
            message.Instance.Filter = string.Format("{0} (*{1})|*{1}", "License", activationService.LicenseExtension);
            message.Instance.FilterIndex = 0;

            Messenger.Default.Send(message, this);
        }

        #endregion

        #region Methods

        private void OnCommandFired(EventHandler handler)
        {
            // Invokes the given handler with this as sender and empty arguments; a null handler,
            // meaning no subscribers, is ignored.
            var localHandler = handler;
            localHandler?.Invoke(this, EventArgs.Empty);
        }

        private void OnHyperlinkFired(Uri uri)
        {
            // Copies the event before the null check so the delegate invoked is the one that was
            // tested.
            var handler = HyperLinkDialog;
            handler?.Invoke(uri);
        }

        private void OnLicenseFileSelected(Action<ManualActivationDialogViewModel, string> handler, string file)
        {
            // Raises whichever file-selected event was passed in, with this instance and the path;
            // null means no subscribers and nothing happens.
            var localHandler = handler;
            localHandler?.Invoke(this, file);
        }

        #endregion
    }
}
