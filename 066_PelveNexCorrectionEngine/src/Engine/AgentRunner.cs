namespace PelveNex.CorrectionEngine.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Engine;

    /// <summary>
    /// Collects scheduled prepare and process units and runs them against one progress object, as
    /// the older runner did with its thread graph: Run needs units scheduled first and consumes
    /// them, even when it throws. Units run by priority (higher first), then in scheduling order;
    /// the progress maximum is the unit count.
    /// </summary>
    public class AgentRunner : IAgentRunner
    {
        private readonly object sync = new object();
        private readonly List<WorkUnit> units = new List<WorkUnit>();
        private Progress progress;
        private bool disposed;

        public AgentRunner()
        {
            progress = new Progress();
            progress.ProgressChanged += RaiseProgressChanged;
            progress.StepChanged += RaiseStepChanged;
        }

        public event ProgressChangedHandler ProgressChanged;

        public event StepChangedHandler StepChanged;

        public event CancellingHandler Cancelling;

        public bool IsCancelled
        {
            get { return progress.TestCancel(); }
        }

        public double ProgressionPercent
        {
            get { return progress.CurrentProgressPercent; }
        }

        public double Progression
        {
            get { return progress.CurrentProgress; }
        }

        public double Maximum
        {
            get { return progress.MaximumProgress; }
        }

        public string Step
        {
            get { return progress.CurrentStep; }
        }

        /// <summary>
        /// Runs the scheduled units on the calling thread; a cancel stops before the next unit and
        /// the units left report ExecutionCancel.
        /// </summary>
        public virtual void Run()
        {
            List<WorkUnit> batch;
            lock (sync)
            {
                if (units.Count == 0)
                {
                    throw new InvalidOperationException("You must call SchedulePrepare/ScheduleProcess before calling Run()");
                }

                batch = units.OrderByDescending(u => u.Priority).ThenBy(u => u.Order).ToList();
                units.Clear();
            }

            progress.Reset(batch.Count);
            foreach (WorkUnit unit in batch)
            {
                if (progress.TestCancel())
                {
                    unit.Target.Cancelled(unit.Scale);
                    continue;
                }

                if (!unit.Target.Agent.Owns(unit.Target))
                {
                    // A target removed from its agent after scheduling is skipped.
                    progress.Advance(1);
                    continue;
                }

                // Named as the engine names its steps, "node[index].step" (DopCor's ProcessInfo
                // reads the node and the step from it).
                progress.SetStep(string.Format("Unit[{0}].{1}", unit.Order, unit.Region == null ? "Prepare" : "Process"));
                if (unit.Region == null)
                {
                    unit.Target.Prepare(unit.Scale);
                }
                else
                {
                    unit.Target.Process(unit.Scale, unit.Region);
                }

                progress.Advance(1);
            }
        }

        public void Cancel()
        {
            progress.Cancel();
            var handler = Cancelling;
            if (handler != null)
            {
                handler();
            }
        }

        public void SchedulePrepare(ITarget target, uint scale)
        {
            SchedulePrepare(target, scale, 0);
        }

        public void SchedulePrepare(ITarget target, uint scale, int priority)
        {
            Schedule(target, scale, null, priority);
        }

        /// <summary>
        /// A null region is the whole output.
        /// </summary>
        public void ScheduleProcess(ITarget target, uint scale, IRegion region, int priority)
        {
            Schedule(target, scale, new Region(region ?? Region.FullRoi), priority);
        }

        public void ScheduleProcess(ITarget target, uint scale)
        {
            ScheduleProcess(target, scale, null, 0);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second explicit Dispose throws instead of being ignored.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (disposed)
            {
                throw new ObjectDisposedException("Object already disposed");
            }

            progress.ProgressChanged -= RaiseProgressChanged;
            progress.StepChanged -= RaiseStepChanged;
            progress.Dispose();
            lock (sync)
            {
                units.Clear();
            }

            disposed = true;
        }

        private void Schedule(ITarget target, uint scale, Region region, int priority)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            var engineTarget = target as Target;
            if (engineTarget == null)
            {
                throw new ArgumentException("The target was not made by an engine agent", "target");
            }

            lock (sync)
            {
                units.Add(new WorkUnit { Target = engineTarget, Scale = scale, Region = region, Priority = priority, Order = units.Count });
            }
        }

        private void RaiseProgressChanged(double current, double maximum)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(current, maximum);
            }
        }

        private void RaiseStepChanged(string step)
        {
            var handler = StepChanged;
            if (handler != null)
            {
                handler(step);
            }
        }

        private sealed class WorkUnit
        {
            internal Target Target;
            internal uint Scale;
            internal Region Region;
            internal int Priority;
            internal int Order;
        }
    }
}
