/*
 * Combines a changing set of weighted progressions into one value from 0 to 1. Add and Remove
 * update the shared list, subscribe or unsubscribe the child's three events, and then recompute.
 * Every later child event funnels into the same recomputation. It sums each child's fraction
 * scaled by its share of the total weight, collects child errors, derives a status, and raises the
 * status and current events. Cleanup drops finished children through Remove, while Clear resets
 * the state directly without recomputing.
 */
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.DataBinding.Base;
using PelveNex.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvanex.Export.Common.Progression
{
    using Exception = System.Exception;

    /// <summary>
    /// This progression class allow composition of many other progression with weight value
    /// It is possible to add and remove progression dynamically
    /// </summary>
    public class MultipleDynamicProgression : IProgression
    {
        private readonly IList<IWeightedProgression> progressions;

        /// <summary>
        /// Default constructor
        /// </summary>
        public MultipleDynamicProgression()
        {
            progressions = new SafeList<IWeightedProgression>(true);
        }

        /// <summary>
        /// Occurs when [progression current changed].
        /// </summary>
        public event ProgressionChangedHandler ProgressionCurrentChanged;

        /// <summary>
        /// Occurs when [progression maximum changed].
        /// </summary>
        public event ProgressionChangedHandler ProgressionMaximumChanged;

        /// <summary>
        /// Occurs when [progression status changed].
        /// </summary>
        public event ProgressionStatusChangedHandler ProgressionStatusChanged;

        /// <summary>
        /// Gets the max progression.
        /// </summary>
        /// <remarks> Always 1, because aggregate of progressions</remarks>
        public double Maximum
        {
            // Fixed at 1 because Current is a weighted sum of fractions. That sum stays between 0
            // and 1 when each child's Current lies within its Maximum.
            get { return 1; }
        }

        /// <summary>
        /// Gets the progression.
        /// </summary>
        public double Current
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the progression state.
        /// </summary>
        public ProgressionStatus Status { get; private set; }

        /// <summary>
        /// Gets the error or null if no error.
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Adds a progression with a weight.
        /// </summary>
        /// <param name="progression">The progression.</param>
        /// <exception cref="ArgumentNullException"><paramref name="progression"/> is <c>null</c>.</exception>
        public void Add(IWeightedProgression progression)
        {
            if (progression == null)
                throw new ArgumentNullException("progression");
            // The immediate recomputation folds the new child's present state into Current, Error
            // and Status.
            progressions.Add(progression);
            RegisterProgressionEvents(progression);
            UpdateProgression();
        }

        /// <summary>
        /// Removes the progression.
        /// </summary>
        /// <param name="progression">The progression.</param>
        /// <exception cref="ArgumentNullException"><paramref name="progression"/> is <c>null</c>.</exception>
        public void Remove(IWeightedProgression progression)
        {
            if (progression == null)
                throw new ArgumentNullException("progression");
            // Unsubscribing and recomputing happen only when the child was actually in the list,
            // so removing an unknown or already removed child changes nothing.
            if (progressions.Remove(progression))
            {
                UnregisterProgressionEvents(progression);
                UpdateProgression();
            }
        }

        /// <summary>
        /// Clears the progressions.
        /// </summary>
        public void Clear()
        {
            // Unsubscribing works from an array snapshot. The list is then emptied and the values
            // are reset without a recomputation or an event.
            progressions.ToArray().ForEach(UnregisterProgressionEvents);
            progressions.Clear();
            Current = 0;
            Error = null;
            Status = ProgressionStatus.Waiting;
        }

        /// <summary>
        /// Removes the progressions which are done.
        /// </summary>
        public void Cleanup()
        {
            // ToList collects the finished children before Remove starts changing the list. Each
            // Remove then recomputes and raises events once per removed child.
            lock (progressions)
                progressions.Where(IsFinished).ToList().ForEach(Remove);
        }

        private void UpdateProgression()
        {
            // The sums and the error gathering below use this snapshot, while the status checks
            // read the live list.
            IWeightedProgression[] progressions = this.progressions.ToArray();
            double totalWeight = progressions.Sum((p) => p.Weight);

            // Example: child A has weight 1 at 50 of 100 and child B has weight 3 at 1 of 4,
            // giving totalWeight 4. A adds 0.5 × 0.25 = 0.125 and B adds 0.25 × 0.75 = 0.1875, so
            // Current is 0.3125. An empty list sums to 0.
            Current = progressions.Sum((p) => GetProgressCoef(p, totalWeight));

            Exception[] errors = progressions.Select((p) => p.Error).Where((e) => e != null).ToArray();
            Error = errors.Any() ? new AggregateException(errors) : null;

            // Waiting wins over everything: one waiting child keeps the whole Waiting even if the
            // others are finished. With no children left, All is true, so an emptied list reports
            // Finished.
            if (this.progressions.Any((x) => x.Status == ProgressionStatus.Waiting))
            {
                Status = ProgressionStatus.Waiting;
            }
            else if (this.progressions.All(IsFinished))
            {
                Status = ProgressionStatus.Finished;
            }
            else if (this.progressions.Any(IsFinished) || this.progressions.Any(IsRunning) || Current > 0)
            {
                Status = ProgressionStatus.Running;
            }
            else if (this.progressions.Any((x) => x.Status == ProgressionStatus.Waiting))
            {
                Status = ProgressionStatus.Waiting;
            }
            else
            {
                Status = ProgressionStatus.Waiting;
            }

            // Status is raised before Current, and both events fire on every recomputation whether
            // or not the values changed.
            RaiseProgressionStatusChanged();
            RaiseProgressionCurrentChanged();
        }

        private double GetProgressCoef(IWeightedProgression progression, double totalWeight)
        {
            return (progression.Current / progression.Maximum) * (progression.Weight / totalWeight);
        }

        /// <summary>
        /// Cancelled and Error count as finished, so Cleanup removes failed and cancelled children
        /// as well.
        /// </summary>
        private bool IsFinished(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Finished ||
                   progression.Status == ProgressionStatus.Cancelled ||
                   progression.Status == ProgressionStatus.Error;
        }

        /// <summary>
        /// Cancelling counts as running here, so a child being cancelled keeps the whole Running.
        /// </summary>
        private bool IsRunning(IProgression progression)
        {
            return progression.Status == ProgressionStatus.Running ||
                   progression.Status == ProgressionStatus.Cancelling;
        }

        private void RegisterProgressionEvents(IWeightedProgression progression)
        {
            progression.ProgressionCurrentChanged += OnProgressionChanged;
            progression.ProgressionMaximumChanged += OnProgressionChanged;
            progression.ProgressionStatusChanged += OnProgressionChanged;
        }

        private void UnregisterProgressionEvents(IWeightedProgression progression)
        {
            progression.ProgressionCurrentChanged -= OnProgressionChanged;
            progression.ProgressionMaximumChanged -= OnProgressionChanged;
            progression.ProgressionStatusChanged -= OnProgressionChanged;
        }

        /// <summary>
        /// Being generic, this one method converts to both handler delegate types. The type
        /// arguments are inferred from each event's signature, and the arguments themselves are
        /// ignored.
        /// </summary>
        private void OnProgressionChanged<TSender, TField>(TSender sender, TField field)
        {
            UpdateProgression();
        }
        
        private void RaiseProgressionCurrentChanged()
        {
            var handler = ProgressionCurrentChanged;
            if (handler != null)
                handler(this, Current);
        }

        private void RaiseProgressionStatusChanged()
        {
            var handler = ProgressionStatusChanged;
            if (handler != null)
                handler(this, Status);
        }
    }
}
