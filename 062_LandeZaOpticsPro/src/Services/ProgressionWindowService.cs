/*
 * Shows a modal progress dialog for a long-running operation and blocks the caller until that
 * dialog has loaded, either on a new STA background thread or queued on the application
 * dispatcher. While the dialog is open, the main window and film strip commands are unbound on the
 * dispatcher, and a finally block rebinds them once the dialog closes. The nested factory builds
 * the dialog and its view model, re-parents the dialog under the process main window when it
 * loads, and then signals the event the caller waits on.
 */
namespace LandeZa.OpticsPro.Services
{
    using LandeZa.OpticsPro.DopCommon.Progression;
    using LandeZa.OpticsPro.DopCommon.Helpers;
    using System.Threading;
    using System.Windows;
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Windows.Interop;
    using System.Globalization;
    using System.Windows.Threading;
    using LandeZa.OpticsPro.Interfaces.Progression;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;
    using PelveNex.Interop;
    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// With the shared creation policy, the composition container creates one instance and gives it
    /// to every importer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProgressionWindowService : IProgressionWindowService, ISharedModule
    {
        private readonly IMainWindowService mainWindowService;
        /// <summary>
        /// Lazy defers resolving the film strip controller until commands are first bound or
        /// unbound.
        /// </summary>
        private readonly Lazy<IFilmStripVisualController> filmStripVisualController;
        private readonly ICommandRefreshService commandRefreshService;
        private readonly IDispatcherHelper dispatcherHelper;

        /// <summary>
        /// Composition uses this constructor and passes the singleton DispatcherHelper.Instance;
        /// the internal overload accepts any IDispatcherHelper.
        /// </summary>
        [ImportingConstructor]
        public ProgressionWindowService(IMainWindowService mainWindowService, Lazy<IFilmStripVisualController> filmStripVisualController, ICommandRefreshService commandRefreshService)
            : this(mainWindowService, filmStripVisualController, commandRefreshService, DispatcherHelper.Instance)
        {
        }

        internal ProgressionWindowService(
                        [NotNull] IMainWindowService mainWindowService,
            [NotNull] Lazy<IFilmStripVisualController> filmStripVisualController,
            [NotNull] ICommandRefreshService commandRefreshService,
            [NotNull] IDispatcherHelper dispatcherHelper)
        {
            this.mainWindowService = mainWindowService;
            this.filmStripVisualController = filmStripVisualController;
            this.commandRefreshService = commandRefreshService;
            this.dispatcherHelper = dispatcherHelper;
        }

        public void ShowProgessionDialog(IProgression progression, ICancellable cancellable, IProgressionWindowOptions progressionOptions, IProgressionFormatter progressionFormatter)
        {
            ShowProgessionDialog(progression, cancellable, progressionOptions, progressionFormatter, null);
        }

        public void ShowProgessionDialog(IProgression progression, ICancellable cancellable, IProgressionWindowOptions progressionOptions, IProgressionFormatter progressionFormatter, CloseCallbackHandler closeCallback)
        {
            // When the options turn the modal window off, nothing is created and the caller does
            // not wait.
            if (!progressionOptions.ShowModalProgressWindow)
                return;

            var dialogCreator = new ProgressionDialogFactory(progression, cancellable, progressionFormatter, closeCallback);
            if (progressionOptions.CreateCustomThread)
            {
                // WPF windows need an STA thread, and a background thread does not keep the
                // process alive after the main window exits.
                var thread = new Thread(() => ShowProgressionDialogInternal(dialogCreator));
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Name = "ExportProgressionUI"+"Thread";
                CultureInfo ci = null;
                // Reads the UI culture on the dispatcher thread before Start, so text in the
                // dialog uses the same culture as the main UI.
                DispatcherHelper.Instance.DispatchSync(() => ci = Thread.CurrentThread.CurrentUICulture, DispatcherPriority.Normal);
                thread.CurrentUICulture = ci;
                thread.Start();
            }
            else
            {
                // Queues the dialog on the application dispatcher without waiting, so the modal
                // loop runs there while this call waits only for Loaded.
                DispatcherHelper.Instance.DispatchAsync(() => ShowProgressionDialogInternal(dialogCreator), DispatcherPriority.Normal, false);
            }
            // wait for the dialog to be loaded
            dialogCreator.WaitProgressionDialogLoaded();
        }

        private void ShowProgressionDialogInternal(ProgressionDialogFactory dialogFactory)
        {
            // Unbinding runs before the dialog is shown, and the finally block rebinds commands
            // even if showing the dialog throws.
            dispatcherHelper.DispatchSync(UnbindCommands, DispatcherPriority.Normal);
            try
            {
                dialogFactory.ShowProgressionDialog();
            }
            finally
            {
                dispatcherHelper.DispatchSync(BindCommands, DispatcherPriority.Normal);
            }
        }

        private void BindCommands()
        {
            mainWindowService.BindCommands();
            filmStripVisualController.Value.BindCommands();
            // After rebinding, a CanExecute refresh updates command states, and then focus returns
            // to the main window.
            commandRefreshService.RequestCanExecuteRefresh();
            mainWindowService.MainWindow.Focus();
        }

        private void UnbindCommands()
        {
            mainWindowService.UnbindCommands();
            filmStripVisualController.Value.UnbindCommands();
        }

        private class ProgressionDialogFactory
        {
            private readonly IProgression exportProgression;
            private readonly ICancellable cancellable;
            private readonly IProgressionFormatter progressionFormatter;
            private readonly CloseCallbackHandler shouldCloseCallback;
            /// <summary>
            /// Starts unsignaled, is set once in the Loaded handler and is never reset.
            /// </summary>
            private readonly ManualResetEvent loadedEvent = new ManualResetEvent(false);
            private ProgressionViewModel viewModel;

            public ProgressionDialogFactory(IProgression exportProgression, ICancellable cancellable, IProgressionFormatter progressionFormatter, CloseCallbackHandler shouldCloseCallback)
            {
                this.exportProgression = exportProgression;
                this.cancellable = cancellable;
                this.progressionFormatter = progressionFormatter;
                this.shouldCloseCallback = shouldCloseCallback;
            }

            public void ShowProgressionDialog()
            {
                var pd = new ProgressDialog();
                // The view model dispatches through the dialog's own dispatcher, which on the
                // custom-thread path belongs to the new thread.
                viewModel = new ProgressionViewModel(exportProgression, cancellable, progressionFormatter, new CustomDispatcherHelper(pd.Dispatcher), shouldCloseCallback);
                pd.DataContext = viewModel;
                pd.Loaded += OnProgressDialogLoaded;
                pd.Closing += OnProgressDialogClosing;
                pd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // ShowDialog blocks this thread until the dialog closes, so the caller's finally
                // block rebinds commands only after closing.
                pd.ShowDialog();
            }

            public void WaitProgressionDialogLoaded()
            {
                loadedEvent.WaitOne();
            }

            private void OnProgressDialogLoaded(object sender, EventArgs e)
            {
                var progressDialog = (Window)sender;
                // Unsubscribing makes the owner setup run only for the first Loaded event.
                progressDialog.Loaded -= OnProgressDialogLoaded;
                WindowInteropHelper helper = new WindowInteropHelper(progressDialog);
                IntPtr ownerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                // Sets the owner at the Win32 level to the process main window handle, without
                // using the WPF Owner property.
                User32.SetWindowLongPtr(helper.Handle, User32.WindowLongPtrIndex.GWL_HWNDPARENT, ownerWindowHandle);
                // The view model gets a chance to close the dialog before the waiting caller is
                // released.
                viewModel.CloseWindowIfNeeded();

                // Releases WaitProgressionDialogLoaded, so ShowProgessionDialog returns.
                loadedEvent.Set();
            }

            private void OnProgressDialogClosing(object sender, EventArgs e)
            {
                // Activates the main window on the application dispatcher, and the closing
                // dialog's thread waits until this finishes.
                DispatcherHelper.Instance.DispatchSync(() => Application.Current.MainWindow.Activate(), DispatcherPriority.Normal);
            }
        }
    }
}
