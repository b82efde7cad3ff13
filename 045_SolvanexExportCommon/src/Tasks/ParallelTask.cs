/*
 * Combines several export tasks into one, with either a supplied progression or one built from the
 * children's progressions, and the union of their feature flags. Execute hands the work to a
 * background task and returns, waiting delegates to each child, and Cancel sweeps the children in
 * a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Common.Progression;
using Solvanex.Export.Interfaces.Tasks;
using PelveNex.Extensions;

namespace Solvanex.Export.Common.Tasks
{
    public class ParallelTask : IExportTask
    {
        private readonly IEnumerable<IExportTask> tasks;

        public ParallelTask(params IExportTask[] tasks)
            : this(progression: null, tasks: tasks)
        {
        }

        public ParallelTask(IProgression progression, params IExportTask[] tasks)
            : this(progression, (IEnumerable<IExportTask>)tasks)
        {
        }

        public ParallelTask(IEnumerable<IExportTask> tasks)
            : this(progression: null, tasks: tasks)
        {
        }

        public ParallelTask(IProgression progression, IEnumerable<IExportTask> tasks)
        {
            if (tasks == null)
            {
                throw new ArgumentNullException("tasks");
            }

            this.tasks = tasks;
            this.Progression = progression ?? new MultipleProgression(this.tasks.Select(t => t.Progression));
            // Aggregate without a seed throws InvalidOperationException on an empty sequence, so
            // at least one task is needed.
            this.Features = this.tasks.Select(t => t.Features).Aggregate((x, y) => x | y);
        }

        public IProgression Progression { get; private set; }

        public ExportFeature Features { get; private set; }

        public void Execute()
        {
            // The children's Execute calls run one after another on one background task, not
            // concurrently with each other.
            Task.Factory.StartNew(delegate { this.tasks.ForEach(t => t.Execute()); });
        }

        public bool WaitForCompletion(int millisecondsTimeout = -1)
        {
            bool wait = true;
            foreach (IExportTask task in this.tasks)
            {
                // &= does not short-circuit, so every child is waited on even after one times out;
                // each gets the full timeout, so the total can reach the child count times it.
                wait &= task.WaitForCompletion(millisecondsTimeout);
            }

            return wait;
        }

        /// <summary>
        /// Each pass snapshots its filter with ToArray before cancelling; running tasks go in
        /// reverse order, and the last pass reaches every child not Finished, including ones
        /// already cancelled.
        /// </summary>
        public void Cancel()
        {
            // First cancel non scheduled tasks
            this.tasks.Where(t => t.Progression.Status == ProgressionStatus.Waiting).ToArray().ForEach(t => t.Cancel());

            //then cancel running tasks
            this.tasks.Where(t => t.Progression.Status == ProgressionStatus.Running).Reverse().ToArray().ForEach(t => t.Cancel());

            // then cancel the others
            this.tasks.Where(t => t.Progression.Status != ProgressionStatus.Finished).ToArray().ForEach(t => t.Cancel());
        }
    }
}
