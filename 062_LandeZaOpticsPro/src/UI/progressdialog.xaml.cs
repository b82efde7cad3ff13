/*
 * Shows a modal progress window driven by a progression object. GenericProgression counts up
 * towards a total and raises start, change and finish events. ProgressionViewModel turns change
 * events into a fraction and a formatted subtitle for binding. ProgressDialog opens itself when
 * the progression starts and closes when it finishes, so it must be built before the first
 * Increment, because it learns of the start only through its event subscription.
 */
using System;
using System.Windows;
using System.ComponentModel;
using PelveNex.Helpers;
using System.Windows.Threading;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Logique d'interaction pour ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Window
    {
        #region Constructors

        public ProgressDialog(ProgressionViewModel vm, Window parentWindow)
        {
            // DialogResult is set before Close because OnWindowClosing refuses to close while it
            // is null.
            vm.Progression.ProgressionFinished += progression =>
                                                      {
                                                          DispatcherHelper.DispatchAsync(() =>
                                                                                         {
                                                                                             DialogResult = true;
                                                                                             Close();
                                                                                         }
                                                                                         , DispatcherPriority.Normal);
                                                      };
            // The constructor does not show the window; it opens modally only once the progression
            // raises its start event.
            vm.Progression.ProgressionStart += progression => DispatcherHelper.DispatchAsync(() => ShowDialog(), DispatcherPriority.Normal);
            Owner = parentWindow;
            DataContext = vm;
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Blocks any close, including one by the user, until DialogResult has been set, which
            // in this code happens only in the finish handler.
            e.Cancel = DialogResult == null;
        }

        #endregion

    }
}

namespace LandeZa.OpticsPro.UI
{
    #region Using Directives

    using System;
    using PelveNex.UI;

    #endregion

    public class GenericProgression : IGenericProgression
    {
        #region Constructors

        /// <summary>
        /// Current starts at 0, and Total stays at 0 until SetMaximum is called.
        /// </summary>
        public GenericProgression(string title, string message, bool cancelable = false)
        {
            Current = 0;
            Title = title;
            Message = message;
            Cancelable = cancelable;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Set total count.
        /// </summary>
        /// <param name="total"> Total count. </param>
        public void SetMaximum(uint total)
        {
            Total = total;
            OnProgressionChanged();
        }

        /// <summary>
        /// Increases Current count by 1.
        /// </summary>
        public void Increment()
        {
            Increment(1);
        }

        /// <summary>
        /// Increases Current count.
        /// </summary>
        /// <param name="count"> Number of increments. </param>
        public void Increment(uint count)
        {
            // Start is raised whenever Current is still 0 before adding, so the first increment
            // raises it, and an increment by 0 while at 0 raises it again.
            if (Current == 0)
            {
                OnProgressionStart();
            }
            Current += count;
            OnProgressionChanged();
            // Finished is raised on every increment that leaves Current at or above Total. With
            // SetMaximum(3), the third Increment raises it and a fourth would raise it again. If
            // Total was never set it stays 0, so the first Increment raises start and finish
            // together.
            if (Current >= Total)
            {
                OnProgressionFinished();
            }
        }

        #endregion

        #region Private Methods

        private void OnProgressionFinished()
        {
            var handler = ProgressionFinished;
            if (handler != null)
            {
                handler(this);
            }
        }

        private void OnProgressionChanged()
        {
            var handler = ProgressionChanged;
            if (handler != null)
            {
                handler(Current, Total);
            }
        }

        public void OnProgressionStart()
        {
            var handler = ProgressionStart;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>
        /// Cancel always throws NotSupportedException; ProgressionViewModel wires a cancel command
        /// to it only when Cancelable is true.
        /// </summary>
        public void Cancel()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Public Properties

        public event Action<uint, uint> ProgressionChanged;
        public event Action<IGenericProgression> ProgressionStart;
        public event Action<IGenericProgression> ProgressionFinished;

        public bool Cancelable
        {
            get;
            set;
        }

        public uint Total { get; private set; }

        public uint Current { get; private set; }

        public string Title
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        #endregion
    }
}

namespace LandeZa.OpticsPro.UI
{
    using System;
    using System.Windows.Input;
    using PelveNex.ViewModel;
    using PelveNex.UI;
    using Solvanex.UI.Commands;

    public class ProgressionViewModel : ViewModelBase
    {
        #region Constructors

        public ProgressionViewModel(IGenericProgression progression)
        {
            Progression = progression;
            Progression.ProgressionChanged += OnProgressionChanged;
            // CancelCommand stays null for a progression that is not cancelable.
            CancelCommand = (Progression.Cancelable)
                                ? new RelayCommand(delegate(object d) { Progression.Cancel(); }) : null;
        }

        #endregion

        #region Public Methods

        public override void Cleanup()
        {
            base.Cleanup();
            // Removes the handler added in the constructor, so the progression stops updating this
            // view model after cleanup.
            Progression.ProgressionChanged -= OnProgressionChanged;
        }

        private void OnProgressionChanged(uint current, uint total)
        {
            // Progress is a fraction from 0 to 1: a current count of 2 out of a total of 5 gives
            // 0.4. With a total of 0, the double division gives NaN for a current count of 0 and
            // positive infinity otherwise.
            Progress = current/(double) total;
            CurrentCount = current;
            TotalCount = total;

            // Only Progress and Subtitle are announced; CurrentCount and TotalCount change without
            // a notification of their own.
            RaisePropertyChanged(() => Progress, () => Subtitle);
        }
        #endregion

        #region Public Properties

        public IGenericProgression Progression { get; private set; }

        public uint CurrentCount { get; private set; }

        public uint TotalCount { get; private set; }

        public string Title
        {
            get
            {
                return Progression.Title;
            }
        }

        public string Subtitle
        {
            get
            {
                // Message is used as a format string, with {0} as the current count and {1} as the
                // total, so "{0} of {1}" with 2 and 5 gives "2 of 5". An empty message gives an
                // empty subtitle.
                return (Progression.Message != string.Empty) ? string.Format(Progression.Message, CurrentCount, TotalCount) : string.Empty;
            }
        }

        public double Progress { get; private set; }

        public bool Cancelable
        {
            get { return Progression.Cancelable; }
        }

        public ICommand CancelCommand { get; private set; }
        #endregion
    }
}
