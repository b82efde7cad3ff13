/*
 * Code-behind for the modal file conflict dialog. It creates its own view model over the default
 * messenger and the application settings. It exposes the view model's values as window properties
 * so callers can fill them in and read the answer. It closes when the view model sends a close
 * message tagged with that view model, and the dialog result is then true for any resolution
 * except Cancel.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.Controls;

namespace Solvanex.Export.Common.ProcessingChecker
{
    internal partial class ProcessingConflictDialog : DopWindow
    {
        #region Fields

        private readonly ProcessingConflictDialogViewModel dataContext;

        #endregion Fields

        #region Constructors

        public ProcessingConflictDialog()
        {
            InitializeComponent();
            this.dataContext = new ProcessingConflictDialogViewModel(Messenger.Default, Properties.Settings.Default);
            this.DataContext = this.dataContext;

            // Registration has to follow creation of the view model, because the view model is the
            // token; close messages sent with any other token do not reach this window.
            RegisterMessageHandler();
        }

        #endregion Constructors

        #region Properties

        public string FileName
        {
            get { return this.dataContext.FileName; }
            set { this.dataContext.FileName = value; }
        }

        public string Message
        {
            get { return this.dataContext.Message; }
            set { this.dataContext.Message = value; }
        }

        public int RemainingConflictCount
        {
            get { return this.dataContext.RemainingConflictCount; }
            set { this.dataContext.RemainingConflictCount = value; }
        }

        public bool SameForAll
        {
            get { return this.dataContext.SameForAll; }
            set { this.dataContext.SameForAll = value; }
        }

        public Solvanex.Export.Interfaces.ProcessingChecker.OverwriteResult Resolution
        {
            get { return this.dataContext.Resolution; }
            set { this.dataContext.Resolution = value; }
        }

        #endregion Properties

        #region Methods

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Unregistering on close stops the shared default messenger from delivering later
            // close messages to this window.
            UnregisterEvents();
        }


        private void RegisterMessageHandler()
        {
            Messenger.Default.Register<CloseWindowMessage>(this, this.dataContext, HandleCloseMessage);
        }

        private void UnregisterEvents()
        {
            Messenger.Default.Unregister<CloseWindowMessage>(this, HandleCloseMessage);
        }

        private void HandleCloseMessage(CloseWindowMessage obj)
        {
            // ShowDialog returns this value, so the notification service reads Resolution only
            // when it is not Cancel.
            DialogResult = Resolution != Solvanex.Export.Interfaces.ProcessingChecker.OverwriteResult.Cancel;
            Close();
        }

        #endregion Methods
    }
}
