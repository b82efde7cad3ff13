/*
 * Adapts an IProgression for binding in the progress dialog. It exposes current, maximum, ratio,
 * status flags and formatted text, and re-raises PropertyChanged whenever the progression reports
 * a change. After every change it asks a close callback whether to close and, if so, sends a
 * CloseWindowMessage with itself as the token, which ProgressDialog receives. Notifications raised
 * on a worker thread are replayed on the dispatcher. Cleanup detaches the view model from the
 * progression.
 */
namespace LandeZa.OpticsPro.DopCommon.Progression {
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Solvanex.Mvvm.Commands;
    using Solvanex.Mvvm.DialogBox;
    using LandeZa.OpticsPro.Interfaces.Progression;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Interfaces;
    using PelveNex.ViewModel;
    using PostSharp.Patterns.Contracts;
    using GalaSoft.MvvmLight.Messaging;

    public class ProgressionViewModel : ViewModelBase {

        public ICommand CancelCommand { get; private set; }
        
        public ICommand CloseCommand { get; private set; }
        
        /// <summary>
        /// False while in error, when no cancellable was supplied, or when the cancellable reports
        /// it cannot cancel.
        /// </summary>
        public bool ShowCancelButton {
            get {
                return !HasError && cancellable != null && cancellable.CanCancel;
            }
        }
        
        /// <summary>
        /// Turns false once cancelling begins, so Cancel cannot be requested twice while
        /// ShowCancelButton is still true.
        /// </summary>
        public bool CanCancel {
            get {
                return ShowCancelButton && !IsCancelling;
            }
        }

        /// <summary>
        /// Cancelling and Error are distinct statuses, so this always equals IsCancelling.
        /// </summary>
        public bool IsIndeterminate {
            get {
                return IsCancelling && !HasError;
            }
        }
        
        public double Progress {
            get {
                // A fraction, not a percentage: Current 30 and Maximum 120 give 0.25; a zero or
                // negative Maximum yields 0 instead of dividing.
                return Maximum > 0 ? Current / Maximum : 0;
            }
        }

        public bool HasError {
            get {
                return progression.Status == ProgressionStatus.Error;
            }
        }

        public bool IsCancelling {
            get {
                return progression.Status == ProgressionStatus.Cancelling;
            }
        }

        public double Current {
            get {
                return progression.Current;
            }
        }

        public double Maximum {
            get {
                return progression.Maximum;
            }
        }
        
        public BitmapSource Icon {
            get {
                return null;
            }
        }

        public string Title {
            get {
                return progressionDescription.FormatTitle(progression);
            }
        }
        
        public string Subtitle {
            get {
                return progressionDescription.FormatSubtitle(progression);
            }
        }
        
        public virtual string Description {
            get {
                return progressionDescription.FormatProgression(progression);
            }
        }



        /// <summary>
        /// cancellable may be null, which leaves CancelCommand null; a null shouldCloseCallback
        /// keeps DefaultCloseCallback from the field initializer.
        /// </summary>
        public ProgressionViewModel(
            [NotNull] 
            IProgression progression, 
            ICancellable cancellable, 
            [NotNull] 
            IProgressionFormatter progressionDescription, 
            [NotNull] 
            IDispatcherHelper dispatcherHelper, 
            CloseCallbackHandler shouldCloseCallback = null) {
            this.progression            = progression;
            this.cancellable            = cancellable;
            this.progressionDescription = progressionDescription;
            this.dispatcherHelper        = dispatcherHelper;
            CloseCommand = new RelayCommand(o => CloseDialog(false));
            if (this.cancellable != null) {
                CancelCommand = new RelayCommand(o => cancellable.Cancel());
            }
            Register();
            if (shouldCloseCallback != null) {
                this.shouldCloseCallback = shouldCloseCallback;
            }
        }

        public void CloseWindowIfNeeded() {
            // Runs after each change event; with the default callback, Finished or Cancelled
            // closes with result true.
            if (shouldCloseCallback(progression)) {
                CloseDialog(true);
            }
        }


        public override void Cleanup() {
            Unregister();
            base.Cleanup();
        }


        /// <summary>
        /// Error is not a close state, so a failed progression keeps the dialog up until
        /// CloseCommand closes it with result false.
        /// </summary>
        private static bool DefaultCloseCallback(IProgression sender) {
            return sender.Status == ProgressionStatus.Finished || sender.Status == ProgressionStatus.Cancelled;
        }


        #region Progression Events

        private void Register() {
            progression.ProgressionCurrentChanged += OnProgressionChanged;
            progression.ProgressionMaximumChanged += OnProgressionChanged;
            progression.ProgressionStatusChanged +=  OnProgressionStatusChanged;
            PropertyChanged += OnPropertyChanged;
        }

        private void Unregister() {
            PropertyChanged -= OnPropertyChanged;
            progression.ProgressionCurrentChanged -= OnProgressionChanged;
            progression.ProgressionMaximumChanged -= OnProgressionChanged;
            progression.ProgressionStatusChanged -= OnProgressionStatusChanged;
        }


        private void CloseDialog(bool dialogResult) {
            // The view model itself is the token, and ProgressDialog registers with its
            // DataContext, so only the dialog bound to this instance reacts.
            Messenger.Default.Send(new CloseWindowMessage(dialogResult), this);
        }


        /// <summary>
        /// Shared by Current and Maximum changes; the value argument is ignored because the
        /// properties read the progression again.
        /// </summary>
        private void OnProgressionChanged(IProgression sender, double value) {
            UpdateProgression();
            UpdateFormatters();
            CloseWindowIfNeeded();
        }

        private void OnProgressionStatusChanged(IProgression sender, ProgressionStatus value) {
            UpdateStatus();
            UpdateFormatters();
            CloseWindowIfNeeded();
        }
        #endregion 

        #region Progress Update convenience methods

        private void UpdateProgression() {
            RaisePropertyChanged(() => Maximum);
            RaisePropertyChanged(() => Current);
            RaisePropertyChanged(() => Progress);
        }

        private void UpdateFormatters() {
            RaisePropertyChanged(() => Title);
            RaisePropertyChanged(() => Description);
        }
        
        /// <summary>
        /// CanCancel, IsIndeterminate and ShowCancelButton derive from status, so they are raised
        /// together with the status flags.
        /// </summary>
        private void UpdateStatus() {
            RaisePropertyChanged(() => HasError);
            RaisePropertyChanged(() => IsCancelling);
            RaisePropertyChanged(() => CanCancel);
            RaisePropertyChanged(() => IsIndeterminate);
            RaisePropertyChanged(() => ShowCancelButton);
        }
        #endregion

        #region Dispatcher Thread helpers

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
            // Off the UI thread, listeners get the event there and again through the dispatcher;
            // the replay runs where CheckAccess is true, so it is not dispatched again.
            // Thread.Sleep(0) gives up the rest of the time slice.
            if (!dispatcherHelper.CheckAccess()) {
                dispatcherHelper.DispatchAsync(() => this.RaisePropertyChanged(propertyChangedEventArgs.PropertyName), DispatcherPriority.Normal);
                Thread.Sleep(0);
            }
        }
        #endregion  

        private readonly IProgression progression;
        private readonly ICancellable cancellable;
        private readonly IProgressionFormatter progressionDescription;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly CloseCallbackHandler shouldCloseCallback = DefaultCloseCallback;
    }
}
