/*
 * View model behind the try-or-activate dialog. It keeps the selection state in one flags value,
 * DisplayOptions, which IsTrialSelected, IsActivateSelected and IsTrialPartDisplayed read and
 * write bit by bit, and whose setter re-announces every derived property. The four commands only
 * forward to matching events that the view subscribes to. The Show methods open the activation and
 * registration dialogs through the messenger and hand back their view models.
 */
using System;
using System.Windows.Input;
using Solvanex.Mvvm;
using Solvanex.Mvvm.DialogBox;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.Activation.UI
{
    public class TryActivateDialogViewModel : CommonViewModel
    {
        /// <summary>
        /// Bit flags, so several can be set at once; Undefined is the empty set.
        /// </summary>
        [Flags]
        public enum TryActivateDisplayOptions
        {
            Undefined = 0,

            ShowTrialPart = 1,

            TrialSelected = 2,

            ActivateSelected = 4
        }

        private bool trialExpired = false;
        private string activationCode;
        /// <summary>
        /// Both day counts start at 31 until they are set from inside the assembly.
        /// </summary>
        private uint trialRemainingDays = 31;
        private uint trialTotalDays = 31;

        /// <summary>
        /// Starts at 3: the trial part is shown and the trial is selected.
        /// </summary>
        private TryActivateDisplayOptions displayOptions = TryActivateDisplayOptions.TrialSelected | TryActivateDisplayOptions.ShowTrialPart;

        public TryActivateDialogViewModel()
        {
            // Each lambda reads the event field when the command runs, not when it is built, so
            // handlers the view adds later are still reached.
            TryCommand = new RelayCommand(() => { OnCommandFired(TryDialog); });
            ActivateCommand = new RelayCommand(() => { OnCommandFired(ActivateDialog); });
            BuyCommand = new RelayCommand(() => { OnCommandFired(BuyDialog); });
            CancelCommand = new RelayCommand(() => { OnCommandFired(CancelDialog); });
        }

        #region Command fired action
        public event Action<TryActivateDialogViewModel> CancelDialog;
        public event Action<TryActivateDialogViewModel> TryDialog;
        public event Action<TryActivateDialogViewModel> ActivateDialog;
        public event Action<TryActivateDialogViewModel> BuyDialog;
        #endregion

        #region Commands
        public ICommand TryCommand { get; private set; }

        public ICommand ActivateCommand { get; private set; }

        public ICommand BuyCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the display options.
        /// </summary>
        public TryActivateDisplayOptions DisplayOptions
        {
            get { return displayOptions; }
            // Every flag-backed property derives from this value, so all of them are announced on
            // each change, even when only one bit changed.
            set
            {
                displayOptions = value;

                RaisePropertyChanged(() => DisplayOptions);
                RaisePropertyChanged(() => IsActivateSelected);
                RaisePropertyChanged(() => IsTrialSelected);
                RaisePropertyChanged(() => IsTrialPartDisplayed);
            }
        }

        public bool IsTrialSelected
        {
            get { return HasDisplayOptionsValue(TryActivateDisplayOptions.TrialSelected); }
            set { SetDisplayOptionsValue(TryActivateDisplayOptions.TrialSelected, value); }
        }

        public bool IsActivateSelected
        {
            get { return HasDisplayOptionsValue(TryActivateDisplayOptions.ActivateSelected); }
            set { SetDisplayOptionsValue(TryActivateDisplayOptions.ActivateSelected, value); }
        }

        public bool IsTrialPartDisplayed
        {
            get { return HasDisplayOptionsValue(TryActivateDisplayOptions.ShowTrialPart); }
        }

        /// <summary>
        /// Remaining of trial
        /// </summary>
        public uint TrialRemainingDays
        {
            get { return trialRemainingDays; }
            internal set
            {
                trialRemainingDays = value;
                RaisePropertyChanged(() => TrialRemainingDays);
            }
        }

        /// <summary>
        /// Total number of days of the trial
        /// </summary>
        public uint TrialTotalDays
        {
            get { return trialTotalDays; }
            internal set
            {
                trialTotalDays = value;
                RaisePropertyChanged(() => TrialTotalDays);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [trial expired].
        /// </summary>
        /// <value><c>true</c> if [trial expired]; otherwise, <c>false</c>.</value>
        public bool TrialExpired
        {
            get
            {
                return trialExpired;
            }

            internal set
            {
                trialExpired = value;
                RaisePropertyChanged(() => TrialExpired);
            }
        }

        public string ActivationCode
        {
            get { return activationCode; }
            set
            {
                activationCode = value;
                RaisePropertyChanged(() => ActivationCode);
            }
        }
        #endregion

        #region Methods
        public RegisterDialogViewModel ShowRegisterTrialDialog()
        {
            var showWindowMessage = new ShowWindowMessage<RegisterDialog>();
            // The view model is passed as the token, and ViewModel is read back after Send
            // returns; if no recipient filled it, or it holds another type, the as cast yields
            // null.
            Messenger.Default.Send(showWindowMessage, this);

            return showWindowMessage.ViewModel as RegisterDialogViewModel;
        }

        public ManualActivationDialogViewModel ShowManualActivationDialog()
        {
            var showWindowMessage = new ShowWindowMessage<ManualActivationDialog>();
            Messenger.Default.Send(showWindowMessage, this);

            return showWindowMessage.ViewModel as ManualActivationDialogViewModel;
        }

        /// <summary>
        /// Drops every subscriber of the four dialog events, so the view is no longer referenced
        /// through them.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            CancelDialog = null;
            TryDialog = null;
            ActivateDialog = null;
            BuyDialog = null;
        }

        /// <summary>
        /// True only if every bit of value is set; for Undefined (0) this is always true.
        /// </summary>
        private bool HasDisplayOptionsValue(TryActivateDisplayOptions value)
        {
            return (DisplayOptions & value) == value;
        }

        /// <summary>
        /// Goes through the DisplayOptions setter so that change notifications fire. Example: from
        /// 3, setting ActivateSelected gives 3|4 = 7, and clearing TrialSelected then gives 7 &amp;
        /// ~2 = 5.
        /// </summary>
        private void SetDisplayOptionsValue(TryActivateDisplayOptions value, bool add)
        {
            if (add) {
                DisplayOptions = DisplayOptions | value;
            } else {
                DisplayOptions = DisplayOptions & ~value;
            }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void OnCommandFired(Action<TryActivateDialogViewModel> handler)
        {
            if (handler != null) {
                handler(this);
            }
        }
        #endregion
    }
}
