/*
 * Aggregates a fixed set of progressions by summing their Current and Maximum values and deriving
 * one status, timing the run with a stopwatch. The constructor computes the initial state, then
 * subscribes to every child's three events. Each handler recomputes under syncRoot and raises its
 * own event after releasing the lock. A current change recomputes Current and status, a maximum
 * change only Maximum, and a status change only status. Once every child is finished, the
 * aggregate unsubscribes, pins Current to Maximum, sets the final status and stops the stopwatch,
 * so later child events are ignored.
 */
using LandeZa.OpticsPro.Interfaces.Progression;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LandeZa.OpticsPro.DopCommon.Extensions;
using System.Linq;
using Solvanex.Export.Common.Log;

namespace Solvanex.Export.Common.Progression
{
    using Exception = System.Exception;

    /// <summary>
    /// This progression class allow to aggregate other progression
    /// </summary>
    public class MultipleProgression : ITimedProgression, IMultipleProgression
    {
        private readonly object syncRoot;
        private readonly IEnumerable<IProgression> progressions;
        private readonly Stopwatch stopwatch;
        private ProgressionStatus status;

        /// <summary>
        /// Constructor with params progression
        /// </summary>
        /// <param name="progressions">Progressions</param>
        public MultipleProgression(params IProgression[] progressions)
            :this((IEnumerable<IProgression>)progressions)
        {
           
        }

        /// <summary>
        /// Constructor with progression collection
        /// </summary>
        /// <param name="progressions">Progressions</param>
        public MultipleProgression(IEnumerable<IProgression> progressions)
        {
            if (progressions.IsNullOrEmpty()) throw new ArgumentNullException("progressions");
            // The sequence is kept by reference and enumerated again by every update, while
            // ProgressionCount below is counted only once here.
            this.progressions = progressions;
            syncRoot = new object();
            ProgressionCount = this.progressions.Count();
            stopwatch = new Stopwatch();
            // Current and Maximum are summed before the status is derived. A finish detected
            // during construction therefore pins Current to an already computed Maximum.
            UpdateCurrent();
            UpdateMaximum();
            UpdateStatus();
            RegisterEvents();
        }

        /// <summary>
        /// Occurs when [progression changed].
        /// </summary>
        public event ProgressionChangedHandler ProgressionCurrentChanged;

        /// <summary>
        /// Occurs when [max progression progression changed].
        /// </summary>
        public event ProgressionChangedHandler ProgressionMaximumChanged;

        /// <summary>
        /// Occurs when [progression status changed].
        /// </summary>
        public event ProgressionStatusChangedHandler ProgressionStatusChanged;
        
        /// <summary>
        /// Gets the progression count.
        /// </summary>
        /// <value> The progression count.</value>
        public int ProgressionCount { get; private set; }

        /// <summary>
        /// Gets the number of finished progressions.
        /// </summary>
        public int FinishedCount { get; private set; }

        /// <summary>
        /// Gets the number of finished progressions without errors.
        /// </summary>
        public int FinishedWithoutErrorsCount { get; private set; }

        /// <summary>
        /// Gets the elapsed time.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            // Stays at zero while all children wait; it starts with the first move to Running and
            // stops at the finish.
            get { return stopwatch.Elapsed; }
        }

        /// <summary>
        /// Gets the progression.
        /// </summary>
        public double Current { get; private set; }

        /// <summary>
        /// Gets the maximum progression.
        /// </summary>
        public double Maximum { get; private set; }

        /// <summary>
        /// Gets the progression state.
        /// </summary>
        public ProgressionStatus Status
        {
            get { return status; }
            private set
            {
                status = value;
                // Error has already been rebuilt by UpdateStatus before any status is set, so the
                // logged exception is the aggregate of the children's errors.
                if (value == ProgressionStatus.Error)
                {
                    PelveNex.Logger.Extension.Log.Helper.Export().Error(Error, "Error in progression");
                }
            }
        }

        /// <summary>
        /// Gets the error or null if no error.
        /// </summary>
        public Exception Error { get; private set; }

        private void UpdateCurrent()
        {
            // Example: children at 3 of 10 and 5 of 5 give Current 8, and UpdateMaximum gives
            // Maximum 15.
            Current = progressions.Sum((p) => p.Current);
        }

        private void UpdateMaximum()
        {
            Maximum = progressions.Sum((p) => p.Maximum);
        }

        private void UpdateStatus()
        {
            Exception[] errors = progressions.Select((p) => p.Error).Where((e) => e != null).ToArray();
            Error = errors.Any() ? new AggregateException(errors) : null;

            // FinishedCount includes cancelled and failed children. FinishedWithoutErrorsCount
            // counts only those that are Finished with no Error.
            FinishedCount = progressions.Count(IsFinished);
            FinishedWithoutErrorsCount = progressions.Count(IsFinishedWithoutErrors);

            // Cancelled parts take precedence over errors: any cancelled part makes the whole
            // Cancelled, otherwise any failed part makes it Error.
            if (progressions.All(IsFinished))
            {
                // Example: children Finished, Error and Finished give Error, while Finished, Error
                // and Cancelled give Cancelled.
                FinishProgression(progressions.Any(IsCancelled) ? ProgressionStatus.Cancelled
                                  : progressions.Any((p) => p.Status == ProgressionStatus.Error) ? ProgressionStatus.Error
                                  : ProgressionStatus.Finished);
            }
            else if (progressions.All(IsWaiting))
            {
                Status = ProgressionStatus.Waiting;
            }
            else if (progressions.Any(IsCancelled))
            { 
                Status = ProgressionStatus.Cancelling;
            }
            else
            {
                // Any other mix, such as some children waiting and some finished or running,
                // counts as Running.
                StartProgression();
            }
        }

        private bool IsWaiting(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Waiting || progression.Status == ProgressionStatus.Waiting;
        }

        private bool IsCancelled(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Cancelled ||
                   progression.Status == ProgressionStatus.Cancelling;
        }

        private bool IsRunning(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Running;
        }

        private bool IsFinished(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Finished ||
                   progression.Status == ProgressionStatus.Cancelled ||
                   progression.Status == ProgressionStatus.Error;
        }

        private bool IsFinishedWithoutErrors(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Finished && progression.Error == null;
        }

        private void StartProgression()
        {
            // The guard sets Running and starts the stopwatch only on entry into Running. Later
            // updates while running leave both alone.
            if (!IsRunning(this))
            {
                stopwatch.Start();
                Status = ProgressionStatus.Running;
            }
        }

        private void FinishProgression(ProgressionStatus status)
        {
            // Unsubscribing first freezes the final state, so later child events no longer reach
            // the handlers.
            UnregisterEvents();
            // Current is forced to the full Maximum even when a child stopped early, e.g. a failed
            // child at 3 of 10 still yields 10 of 10 for that share.
            Current = Maximum;
            Status = status;
            stopwatch.Stop();
        }

        private void RegisterEvents()
        {
            // Subscribing and unsubscribing take the same lock as the handlers, so they do not
            // interleave with a recomputation.
            lock (syncRoot)
            {
                foreach (IProgression progression in progressions)
                {
                    progression.ProgressionCurrentChanged += OnProgressionChanged;
                    progression.ProgressionStatusChanged += OnProgressionStatusChanged;
                    progression.ProgressionMaximumChanged += OnProgressionMaximumChanged;
                }
            }
        }

        private void UnregisterEvents()
        {
            lock (syncRoot)
            {
                foreach (IProgression progression in progressions)
                {
                    progression.ProgressionCurrentChanged -= OnProgressionChanged;
                    progression.ProgressionStatusChanged -= OnProgressionStatusChanged;
                    progression.ProgressionMaximumChanged -= OnProgressionMaximumChanged;
                }
            }
        }

        /// <summary>
        /// Recomputation runs under syncRoot so concurrent child events do not interleave. The
        /// event is raised after the lock is released, so handlers run without holding it.
        /// </summary>
        private void OnProgressionChanged(IProgression sender, double value)
        {
            lock (syncRoot)
            {
                UpdateCurrent();
                UpdateStatus();
            }
            RaiseProgressionChanged();
        }

        /// <summary>
        /// A maximum change re-evaluates neither status nor Current.
        /// </summary>
        private void OnProgressionMaximumChanged(IProgression sender, double value)
        {
            lock (syncRoot)
            {
                UpdateMaximum();
            }
            RaiseMaximumChanged();
        }

        /// <summary>
        /// Only status, Error and the finished counts are recomputed here, and only the status
        /// event is raised.
        /// </summary>
        private void OnProgressionStatusChanged(IProgression sender, ProgressionStatus status)
        {
            lock (syncRoot)
            {
                UpdateStatus();
            }
            RaiseStatusChanged();
        }

        private void RaiseMaximumChanged()
        {
            var handler = ProgressionMaximumChanged;
            if (handler != null)
                handler(this, Maximum);
        }

        private void RaiseStatusChanged()
        {
            var handler = ProgressionStatusChanged;
            if (handler != null)
                handler(this, Status);
        }

        private void RaiseProgressionChanged()
        {
            var handler = ProgressionCurrentChanged;
            if (handler != null)
                handler(this, Current);
        }
    }
}
