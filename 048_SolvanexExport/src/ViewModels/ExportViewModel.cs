/*
 * Presents one export job to the UI by reading title, subtitle, description, status icon and
 * progress values live from the job's progression and formatter, and raising property changes when
 * the progression reports a new status or current value. Errors carried by the progression are
 * collected into an observable list of ExportErrorViewModel entries, added on the dispatcher
 * without duplicates, each time the owner calls Refresh. Cancelling goes through a Yes/No dialog
 * sent over the messenger; a Yes runs CancelCommand, which marks the model cancelled, notifies
 * Cancelling subscribers and then calls Cancel on a background task. Cleanup detaches the
 * progression handlers and subscribers.
 */
namespace Solvanex.Export.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Solvanex.Export.Common.Exception;
    using Solvanex.Export.Interfaces;
    using Solvanex.Export.Interfaces.Job;
    using Solvanex.Export.Interfaces.Tasks;
    using Solvanex.Export.Properties;
    using Solvanex.Export.Views;
    using Solvanex.Mvvm.Commands;
    using Solvanex.Mvvm.DialogBox;
    using PelveNex.UI;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Progression;

    using PelveNex;
    using PelveNex.Extensions;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;
    using PelveNex.ViewModel;

    using GalaSoft.MvvmLight.Messaging;

    #endregion

    public class ExportViewModel : ViewModelBase
    {
        #region Static Fields

        /// <summary>
        /// StatusIcon takes the first entry whose predicate matches as the dictionary is
        /// enumerated, so running-with-error is tested before plain error and plain running; for
        /// example a Running job whose Error is set matches both the first and second entries and
        /// shows ExportingWithError.
        /// </summary>
        private static readonly Dictionary<Func<IExportJob, bool>, ExportStatusIcon> ExportStatusIconMappping =
            new Dictionary<Func<IExportJob, bool>, ExportStatusIcon>
                {
                    {
                        x =>
                        x.Progression.Status == ProgressionStatus.Running
                        && x.Progression.Error != null, ExportStatusIcon.ExportingWithError
                        },
                    {
                        x => x.Progression.Status == ProgressionStatus.Error || x.Progression.Error != null,
                        ExportStatusIcon.Error
                        },
                    { x => x.Progression.Status == ProgressionStatus.Cancelled || x.Progression.Status == ProgressionStatus.Cancelled, ExportStatusIcon.Cancelled },
                    {
                        x => x.Progression.Status == ProgressionStatus.Running || x.IsExecuting,
                        ExportStatusIcon.Exporting
                        },
                    { x => x.Progression.Status == ProgressionStatus.Finished, ExportStatusIcon.Finished },
                    { x => x.Progression.Status == ProgressionStatus.Waiting, ExportStatusIcon.Waiting },
                    { x => x.Progression.Status == ProgressionStatus.Undefined, ExportStatusIcon.Waiting },
                };

        #endregion

        #region Fields

        private readonly Solvanex.Export.Interfaces.Job.IExportJob exportJob;

        private readonly ObservableCollection<IExportErrorViewModel> exportErrors;

        private readonly IDispatcherHelper dispatcherHelper;

        /// <summary>
        /// Set only by CancelAsync and never reset, so once true both cancel commands stay disabled
        /// for the life of this model.
        /// </summary>
        private bool isCancelled;

        /// <summary>
        /// Drives whether ShowHideErrorsMessage offers to show or to hide the error list.
        /// </summary>
        private bool errorsDisplayed;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Uses the shared DispatcherHelper singleton; the internal constructor lets a different
        /// dispatcher helper be passed in.
        /// </summary>
        public ExportViewModel(IExportJob exportJob)
            : this(exportJob, SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance)
        {
        }

        internal ExportViewModel(IExportJob exportJob, IDispatcherHelper dispatcherHelper)
        {
            if (exportJob == null)
            {
                throw new ArgumentNullException(nameof(exportJob));
            }
            if (dispatcherHelper == null)
            {
                throw new ArgumentNullException(nameof(dispatcherHelper));
            }

            this.exportJob = exportJob;
            this.dispatcherHelper = dispatcherHelper;
            this.exportErrors = new ObservableCollection<IExportErrorViewModel>();
            // The action view model is cleaned up together with this one in Cleanup.
            this.ExportAction = new ExportActionViewModel(this.exportJob.PostCommandDescriptor);

            // Both commands share the same CanExecute test, so confirming a cancel disables the
            // ask command too.
            this.CancelCommand = new RelayCommand(x => this.CancelAsync(), x => !this.isCancelled);
            this.AskCancelCommand = new RelayCommand(x => this.SendCancelMessage(), x => !this.isCancelled);

            // Until Cleanup unregisters them, these handlers let the job's progression keep this
            // view model reachable.
            this.RegisterEvents();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised synchronously from CancelAsync, before the job's Cancel is started on a
        /// background task.
        /// </summary>
        public event Action<ExportViewModel> Cancelling;

        #endregion

        #region Public Properties

        public string Title
            =>
                this.exportJob.ProgressionFormatter.FormatTitle(
                    this.exportJob.Progression);

        public string Subtitle
            =>
                this.exportJob.ProgressionFormatter.FormatSubtitle(
                    this.exportJob.Progression);

        /// <summary>
        /// Shows the formatted progression once the job is executing or has left Waiting; a job
        /// still waiting and not executing shows the fixed waiting text.
        /// </summary>
        public string Description
            =>
                this.exportJob.IsExecuting || this.Status != ProgressionStatus.Waiting ? 
                    this.exportJob.ProgressionFormatter.FormatProgression(this.exportJob.Progression) : 
                    Resources.ProcessProgress_Waiting;

        /// <summary>
        /// If no predicate matches, FirstOrDefault yields the enum's default value.
        /// </summary>
        public ExportStatusIcon StatusIcon
            =>
                ExportStatusIconMappping
                .Where(x => x.Key(this.exportJob))
                .Select(x => x.Value)
                .FirstOrDefault();

        public bool HasError => this.exportJob.Progression.Error != null;

        public bool HasExportError => this.exportErrors.Any();

        /// <summary>
        /// When both flags are set only HasSuperRawFeature is true, so the view shows at most one
        /// of the two features.
        /// </summary>
        public bool HasIsoUltraFeature
            =>
                (!this.HasSuperRawFeature
                 && this.exportJob.Features.HasFlag(ExportFeature.IsoUltra) == true);

        public bool HasSuperRawFeature
            =>
                this.exportJob.Features.HasFlag(ExportFeature.SuperRaw) == true;

        public ObservableCollection<IExportErrorViewModel> ExportErrors => this.exportErrors;

        public bool IsExporting => this.exportJob.IsExecuting;
                
        /// <summary>
        /// True only while Running or Waiting; Finished, Error, Cancelled and Undefined all report
        /// false.
        /// </summary>
        public bool IsCancellable
            =>
                this.exportJob.Progression.Status == ProgressionStatus.Running
                || this.exportJob.Progression.Status == ProgressionStatus.Waiting;

        public ProgressionStatus Status => this.exportJob.Progression.Status;

        public ImageSource ExportIcon => this.exportJob.Description.LargeIcon;

        public ExportIconStyle ExportIconStyle => this.exportJob.Description.IconStyle;

        public double ProgressionCurrent => this.exportJob.Progression.Current;

        public double ProgressionMaximum => this.exportJob.Progression.Maximum;

        public IExportJob ExportJob => this.exportJob;

        public ICommand AskCancelCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ExportActionViewModel ExportAction { get; private set; }

        public bool ErrorsDisplayed
        {
            get
            {
                return this.errorsDisplayed;
            }
            set
            {
                this.errorsDisplayed = value;
                // Only the message is raised here, not ErrorsDisplayed itself.
                this.RaisePropertyChanged(() => this.ShowHideErrorsMessage);
            }
        }

        /// <summary>
        /// Counts above one pick the plural resource and any other count the singular one; with
        /// three errors shown it formats Hide_Export_Errors with 3, and with zero or one it uses
        /// the singular text.
        /// </summary>
        public string ShowHideErrorsMessage
            =>
                this.errorsDisplayed    ? 
                    string.Format(this.exportErrors.Count  > 1 ? Resources.Hide_Export_Errors : Resources.Hide_Export_Error, this.exportErrors.Count) : 
                    string.Format(this.exportErrors.Count > 1 ? Resources.Show_Export_Errors : Resources.Show_Export_Error, this.exportErrors.Count);

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Clears Cancelling and unregisters the progression handlers before the base cleanup, so
        /// no later progression event or cancel notification reaches a cleaned-up model.
        /// </summary>
        public override void Cleanup()
        {
            this.ExportAction.Cleanup();
            this.Cancelling = null;
            this.UnregisterEvents();
            base.Cleanup();
        }

        /// <summary>
        /// Called by the owner; unlike the status handler it also raises HasError and
        /// ProgressionMaximum, and it is the path by which new errors are collected.
        /// </summary>
        internal void Refresh()
        {
            this.RaisePropertiesChanged(
                () => this.Title,
                () => this.Subtitle,
                () => this.Description,
                () => this.StatusIcon,
                () => this.HasError,
                () => this.IsExporting,
                () => this.ProgressionCurrent,
                () => this.ProgressionMaximum);

            this.RefreshExportErrors();
        }

        #endregion

        #region Methods

        private void RefreshExportErrors()
        {
            var status = this.exportJob.Progression.Status;

            // A job that has not started has no errors to collect yet.
            if (status == ProgressionStatus.Waiting || status == ProgressionStatus.Undefined)
            {
                return;
            }

            if (this.exportJob.Progression.Error != null)
            {
                // Wrapping the error in an AggregateException and flattening it turns a single
                // exception or nested aggregates into one flat list; Distinct and the reference
                // check against each existing InternalException keep repeated Refresh calls from
                // adding the same exception twice, and anything that is not an ExportException is
                // dropped.
                var newExportExceptions =
                    new AggregateException(this.exportJob.Progression.Error)
                        .Flatten()
                        .InnerExceptions
                        .Distinct()
                        .OfType<ExportException>()
                        .Where(e => !this.exportErrors.Any(errorViewModel => errorViewModel.InternalException == e))
                        .ToArray();

                // The collection is bound to the UI, so the additions and the change notifications
                // are queued onto the dispatcher rather than made on the calling thread.
                this.dispatcherHelper.DispatchAsync(
                    () =>
                    {
                        newExportExceptions.ForEach(x => this.exportErrors.Add(new ExportErrorViewModel(x)));

                        this.RaisePropertiesChanged(
                            () => this.HasExportError,
                            () => this.ExportErrors,
                            () => this.ShowHideErrorsMessage);
                    },
                    DispatcherPriority.Normal,
                    false);
            }
        }

        private void RegisterEvents()
        {
            this.exportJob.Progression.ProgressionStatusChanged += this.OnProgressionStatusChanged;
            this.exportJob.Progression.ProgressionCurrentChanged += this.OnProgressionChanged;
        }

        private void UnregisterEvents()
        {
            this.exportJob.Progression.ProgressionStatusChanged -= this.OnProgressionStatusChanged;
            this.exportJob.Progression.ProgressionCurrentChanged -= this.OnProgressionChanged;
        }

        /// <summary>
        /// Raises AskCancelCommand and IsCancellable so the cancel button's state follows the new
        /// status; errors are not collected here.
        /// </summary>
        private void OnProgressionStatusChanged(IProgression sender, ProgressionStatus status)
        {
            this.RaisePropertiesChanged(
                () => this.Title,
                () => this.Subtitle,
                () => this.Description,
                () => this.StatusIcon,
                () => this.AskCancelCommand,
                () => this.IsExporting,
                () => this.IsCancellable,
                () => this.ProgressionCurrent);
        }

        /// <summary>
        /// The dialog answer comes back through OnCancelledResult, so nothing is cancelled until
        /// the user confirms.
        /// </summary>
        private void SendCancelMessage()
            =>
                Messenger.Default.Send(
                    new LandeZaDialogMessage(
                        Resources.ExportCancellingContent,
                        Resources.ExportCancellingTitle,
                        LandeZaMessageBoxImage.Question,
                        LandeZaMessageBoxButton.YesNo,
                        LandeZaMessageBoxResult.Yes,
                        LandeZaMessageBoxResult.No,
                        this.OnCancelledResult));

        /// <summary>
        /// Any answer other than Yes leaves the job running.
        /// </summary>
        private void OnCancelledResult(LandeZaMessageBoxResult obj)
        {
            if (obj == LandeZaMessageBoxResult.Yes)
            {
                this.CancelCommand.Execute(null);
            }

            // Sent after either answer, so the export queue popup is shown again once the dialog
            // closes.
            Messenger.Default.Send(new ShowExportQueuePopupMessage());
        }

        /// <summary>
        /// Fires on each progress step, so only the single value that changed is raised.
        /// </summary>
        private void OnProgressionChanged(IProgression sender, double value)
        {
            this.RaisePropertyChanged(() => this.ProgressionCurrent);
        }

        /// <summary>
        /// Sets isCancelled and raises the command first so the UI disables cancelling at once,
        /// then tells subscribers, and only then starts the job's own cancellation.
        /// </summary>
        private void CancelAsync()
        {
            this.isCancelled = true;
            this.RaisePropertyChanged(() => this.AskCancelCommand);
            this.RaiseCancelling();

            // Cancel runs on a thread-pool task so a slow cancellation does not block the UI
            // thread; this method returns before it finishes.
            Task.Factory.StartNew(() => this.exportJob.Cancel());
        }

        private void RaiseCancelling()
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var handler = this.Cancelling;
            if (handler != null)
            {
                handler(this);
            }
        }

        #endregion
    }
}
