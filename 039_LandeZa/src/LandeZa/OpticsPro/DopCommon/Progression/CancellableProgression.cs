/*
 * Wraps a Progression together with a CancellationTokenSource so one object both reports progress
 * and cancels the work that the token governs. The value, maximum, status and error properties
 * read and write straight through to the wrapped progression. Its three change events are
 * re-raised from this object, so subscribers receive the wrapper as sender. The constructor hooks
 * those events at once, so changes made directly on the wrapped instance also reach subscribers
 * here.
 */
using LandeZa.OpticsPro.Interfaces.Progression;
using PostSharp.Patterns.Contracts;
using System;
using System.Threading;

namespace LandeZa.OpticsPro.DopCommon.Progression
{
    public class CancellableProgression : IProgression, LandeZa.OpticsPro.Interfaces.ICancellable
    {
        private readonly Progression progression;
        private readonly CancellationTokenSource cancellationTokenSource;

        public CancellableProgression([NotNull] CancellationTokenSource cancellationTokenSource, [NotNull] Progression progression)
        {
            this.cancellationTokenSource = cancellationTokenSource;
            this.progression = progression;

            RegisterEvents();
        }

        public virtual double Current
        {
            get { return this.progression.Current; }
            set { this.progression.Current = value; }
        }

        public virtual double Maximum
        {
            get { return this.progression.Maximum; }
            set { this.progression.Maximum = value; }
        }

        public virtual ProgressionStatus Status
        {
            get { return this.progression.Status; }
            set { this.progression.Status = value; }
        }

        public Exception Error
        {
            get { return this.progression.Error; }
            set { this.progression.Error = value; }
        }

        public event ProgressionChangedHandler ProgressionCurrentChanged;
        public event ProgressionChangedHandler ProgressionMaximumChanged;
        public event ProgressionStatusChangedHandler ProgressionStatusChanged;

        public bool CanCancel
        {
            get { return true; }
        }

        /// <summary>
        /// Subscribers see two status changes in order, Cancelling and then Cancelled. Callbacks
        /// registered on the token run inside the Cancel call between them, so they observe the
        /// Cancelling state.
        /// </summary>
        public void Cancel()
        {
            Status = ProgressionStatus.Cancelling;
            cancellationTokenSource.Cancel();
            Status = ProgressionStatus.Cancelled;
        }

        private void RegisterEvents()
        {
            this.progression.ProgressionCurrentChanged += RaiseProgressionChanged;
            this.progression.ProgressionMaximumChanged += RaiseMaximumChanged;
            this.progression.ProgressionStatusChanged += RaiseProgressionStatusChanged;
        }

        /// <summary>
        /// Passes this wrapper rather than the inner sender, so handlers that compare sender with
        /// the object they subscribed to still match.
        /// </summary>
        private void RaiseProgressionChanged(IProgression sender, double value)
        {
            this.ProgressionCurrentChanged?.Invoke(this, value);
        }

        private void RaiseMaximumChanged(IProgression sender, double value)
        {
            this.ProgressionMaximumChanged?.Invoke(this, value);
        }

        private void RaiseProgressionStatusChanged(IProgression sender, ProgressionStatus status)
        {
            this.ProgressionStatusChanged?.Invoke(this, status);
        }
    }
}
