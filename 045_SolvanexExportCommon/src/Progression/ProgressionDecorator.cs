using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Helpers;
using System;

namespace Solvanex.Export.Common.Progression
{
    using Exception = System.Exception;

    /// <summary>
    /// Abstract class for progression decoration.
    /// Override HandleCurrentProgress, HandleMaximumProgress or HandleProgressStatus, to update progression and/or maximum and/or status.
    /// If other values returned are ignored, progression and/or maximum and/or status are unchanged.
    /// </summary>
    public abstract class ProgressionDecorator : IProgression
    {
        /// <summary>
        /// Events are subscribed in the constructor and never removed, so the decorated progression
        /// keeps this decorator alive.
        /// </summary>
        private readonly IProgression decoratedProgression;
        private double current;
        private double maximum;
        private ProgressionStatus status;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressionDecorator" /> class.
        /// </summary>
        /// <param name="decoratedProgression">The decorated progression.</param>
        /// <exception cref="ArgumentNullException"><paramref name="decoratedProgression"/> is <c>null</c>.</exception>
        protected ProgressionDecorator(IProgression decoratedProgression)
        {
            if (decoratedProgression == null)
                throw new ArgumentNullException("decoratedProgression");
            this.decoratedProgression = decoratedProgression;
            // Initial values are copied without passing through the Handle methods, so an override
            // only applies from the first change onward.
            Current = this.decoratedProgression.Current;
            Maximum = this.decoratedProgression.Maximum;
            Status = this.decoratedProgression.Status;
            Error = this.decoratedProgression.Error;
            this.decoratedProgression.ProgressionCurrentChanged += Progression_OnProgressionCurrentChanged;
            this.decoratedProgression.ProgressionMaximumChanged += Progression_OnProgressionMaximumChanged;
            this.decoratedProgression.ProgressionStatusChanged += Progression_OnProgressionStatusChanged;
        }

        /// <summary>
        /// Occurs when [progression changed].
        /// </summary>
        public event ProgressionChangedHandler ProgressionCurrentChanged;

        /// <summary>
        /// Occurs when [maximum progression progression changed].
        /// </summary>
        public event ProgressionChangedHandler ProgressionMaximumChanged;

        /// <summary>
        /// Occurs when [progression status changed].
        /// </summary>
        public event ProgressionStatusChangedHandler ProgressionStatusChanged;

        /// <summary>
        /// Gets the progression.
        /// </summary>
        public double Current
        {
            get { return current; }
            protected set
            {
                // Changes smaller than 0.0001 are dropped and raise no event, so tiny steps
                // accumulate silently until they exceed the tolerance.
                if (!value.IsEqualTo(current, 0.0001))
                {
                    current = value;
                    RaiseProgressionCurrentChanged();
                }
            }
        }

        /// <summary>
        /// Gets the maximum progression.
        /// </summary>
        public double Maximum
        {
            get { return maximum; }
            protected set
            {
                if (!value.IsEqualTo(maximum, 0.0001))
                {
                    maximum = value;
                    RaiseProgressionMaximumChanged();
                }
            }
        }

        /// <summary>
        /// Gets the progression state.
        /// </summary>
        public ProgressionStatus Status
        {
            get { return status; }
            protected set
            {
                // The event is raised only on an actual change of status.
                if (status != value)
                {
                    status = value;
                    RaiseProgressionStatusChanged();
                }
            }
        }

        /// <summary>
        /// Gets the error or null if no error.
        /// </summary>
        public Exception Error { get; protected set; }

        /// <summary>
        /// Update the current progression.
        /// </summary>
        /// <param name="value">Value of progression to update.</param>
        /// <returns>Return the updated value of the progression.</returns>
        protected virtual double HandleCurrentProgress(double value)
        {
            return value;
        }

        /// <summary>
        /// Update the current maximum progression.
        /// </summary>
        /// <param name="value">Value of maximum progression to update.</param>
        /// <returns>Return the updated value of the maximum progression.</returns>
        protected virtual double HandleMaximumProgress(double value)
        {
            return value;
        }

        /// <summary>
        /// Update the progression state.
        /// </summary>
        /// <param name="progressionStatus">The state of progression to update.</param>
        /// <returns>Return the updated value of the progression state.</returns>
        protected virtual ProgressionStatus HandleProgressStatus(ProgressionStatus progressionStatus)
        {
            return progressionStatus;
        }

        private void Progression_OnProgressionCurrentChanged(IProgression sender, double value)
        {
            // The override's result goes through the setter, so returning the current value
            // suppresses the event.
            Current = HandleCurrentProgress(value);
        }

        private void Progression_OnProgressionMaximumChanged(IProgression sender, double value)
        {
            Maximum = HandleMaximumProgress(value);
        }

        private void Progression_OnProgressionStatusChanged(IProgression sender, ProgressionStatus progressionStatus)
        {
            // Error is refreshed before Status so listeners of the status event already see the
            // matching error; a change of error alone is only noticed on a status change.
            Error = decoratedProgression.Error;
            Status = HandleProgressStatus(progressionStatus);
        }

        private void RaiseProgressionCurrentChanged()
        {
            var handler = ProgressionCurrentChanged;
            if (handler != null)
                handler(this, Current);
        }

        private void RaiseProgressionMaximumChanged()
        {
            var handler = ProgressionMaximumChanged;
            if (handler != null)
                handler(this, Maximum);
        }

        private void RaiseProgressionStatusChanged()
        {
            var handler = ProgressionStatusChanged;
            if (handler != null)
                handler(this, Status);
        }
    }
}
