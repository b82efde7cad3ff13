/*
 * Shared service that shows the export's prompts to the user. ShowConflictMessage creates a
 * ProcessingConflictDialog through the dispatcher helper and fills it with the export name, file
 * name, message and remaining count. It shows the dialog modally over the main window and turns
 * the outcome into an OverwriteResult. ShowMessage passes straight to the message box. Between
 * InitService and CloseService the service also listens for the export service closing and asks
 * the user to confirm.
 */
using System;
using System.Windows.Threading;
using Solvanex.UI.DialogBox;
using Solvanex.UI.Controls;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using System.ComponentModel.Composition;
using System.Windows;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Common.Properties;
using Solvanex.Export.Interfaces.ProcessingChecker;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using System.ComponentModel;

namespace Solvanex.Export.Common.ProcessingChecker
{
    /// <summary>
    /// Shared creation means the container hands out one instance, and the IService export lets it
    /// be started and stopped through InitService and CloseService.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    internal class ProcessingNotificationService : IProcessingNotificationService, IService
    {
        #region Fields

        private readonly IExportService exportService;
        private readonly IMainWindowService mainWindowService;
        private readonly IDispatcherHelper dispatcherHelper;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingNotificationService"/> class.
        /// </summary>
        [ImportingConstructor]
        public ProcessingNotificationService(
            IExportService exportService,
            IMainWindowService mainWindowService)
            : this(
                exportService,
                mainWindowService,
                DispatcherHelper.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingNotificationService"/> class.
        /// </summary>
        internal ProcessingNotificationService(
            IExportService exportService,
            IMainWindowService mainWindowService,
            IDispatcherHelper dispatcherHelper)
        {
            #region Contract
            // All three dependencies are required; the importing constructor always supplies
            // DispatcherHelper.Instance as the third, so other dispatcher helpers come only
            // through this internal overload.
            if (exportService == null)
            {
                throw new ArgumentNullException("exportService");
            }
            if (mainWindowService == null)
            {
                throw new ArgumentNullException("mainWindowService");
            }
            if (dispatcherHelper == null)
            {
                throw new ArgumentNullException("dispatcherHelper");
            }
            #endregion Contract

            this.exportService = exportService;
            this.mainWindowService = mainWindowService;
            this.dispatcherHelper = dispatcherHelper;
        }

        #endregion Constructors

        #region IProcessingNotificationService Members

        public OverwriteResult ShowConflictMessage(string exportName, string fileName, string message, int remainingConflicts)
        {
            // Undefined is only the starting value; each branch of the dispatched action replaces
            // it with the dialog's resolution or Cancel.
            OverwriteResult result = OverwriteResult.Undefined;
            
            // Window creation and ShowDialog run through the dispatcher helper at normal priority,
            // and result is read after DispatchSync returns.
            this.dispatcherHelper.DispatchSync(() =>
            {
                var dialog = new ProcessingConflictDialog();

                dialog.Title = exportName;
                dialog.FileName = fileName;
                dialog.Message = message;
                dialog.RemainingConflictCount = remainingConflicts;
                // Making the main window the owner keeps the dialog above it.
                dialog.Owner = this.mainWindowService.MainWindow;

                bool? dialogResult = dialog.ShowDialog();
                
                // ShowDialog returns true only when the dialog closed through its close message
                // with a resolution other than Cancel; closing it any other way yields false or
                // null and is treated as Cancel.
                if (dialogResult == true)
                {
                    result = dialog.Resolution;
                }
                else
                {
                    result = OverwriteResult.Cancel;
                }
            }, DispatcherPriority.Normal);

            return result;
        }

        public LandeZaMessageBoxResult ShowMessage(string content, string title, LandeZaMessageBoxButton buttons, LandeZaMessageBoxImage icon, LandeZaMessageBoxResult defaultResult)
        {
            // Nothing is dispatched here, so the message box is shown on the caller's thread.
            return LandeZaMessageBox.Show(content, title, buttons, icon, defaultResult);
        }

        #endregion IProcessingNotificationService Members

        #region IService Members

        public void InitService()
        {
            // The closing handler is attached here rather than in the constructor, so the
            // confirmation prompt is active only between InitService and CloseService.
            this.RegisterEvents();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            this.UnregisterEvents();
        }

        #endregion

        #region Event handlers

        private void RegisterEvents()
        {
            this.exportService.ExportServiceClosing += this.OnExportServiceClosing;
        }

        private void UnregisterEvents()
        {
            this.exportService.ExportServiceClosing -= this.OnExportServiceClosing;
        }

        private void OnExportServiceClosing(object sender, CancelEventArgs e)
        {
            // The default result is Cancel, and every result other than Ok sets e.Cancel, so
            // dismissing the box keeps the export service open. The title comes from
            // Application.Current.MainWindow rather than from the injected main window service.
            LandeZaMessageBoxResult result = LandeZaMessageBox.Show(
                Resources.ConfirmQuitIfBatchRunning, 
                Application.Current.MainWindow.Title, 
                LandeZaMessageBoxButton.OkCancel,
                LandeZaMessageBoxImage.Question,
                LandeZaMessageBoxResult.Cancel);

            if (result != LandeZaMessageBoxResult.Ok)
            {
                e.Cancel = true;
            }
        }

        #endregion
    }
}
