namespace PelveNex.CorrectionEngine.Engine
{
    using System;
    using PelveNex.CorrectionEngine.Interfaces.Agent;

    /// <summary>
    /// Progress and cancel state of one engine job (an image load or an agent runner's run). The
    /// engine sets the maximum, advances the current value and names the step; anyone may cancel.
    /// As in the older Synchro.Progress, an explicit Dispose detaches every handler.
    /// </summary>
    public class Progress : IProgress, IDisposable
    {
        private readonly object sync = new object();
        private double current;
        private double maximum;
        private string step = string.Empty;
        private volatile bool cancelled;

        public event ProgressChangedHandler ProgressChanged;

        public event StepChangedHandler StepChanged;

        public double CurrentProgress
        {
            get { lock (sync) { return current; } }
        }

        public double MaximumProgress
        {
            get { lock (sync) { return maximum; } }
        }

        public string CurrentStep
        {
            get { lock (sync) { return step; } }
        }

        /// <summary>
        /// current / maximum, or 0 while no maximum is set.
        /// </summary>
        public double CurrentProgressPercent
        {
            get { lock (sync) { return maximum > 0 ? current / maximum : 0; } }
        }

        public void Cancel()
        {
            cancelled = true;
        }

        public bool TestCancel()
        {
            return cancelled;
        }

        /// <summary>
        /// Starts a new job of the given workload: the current value goes back to 0. A cancel
        /// stays in force.
        /// </summary>
        internal void Reset(double newMaximum)
        {
            lock (sync)
            {
                current = 0;
                maximum = newMaximum;
            }

            RaiseProgressChanged();
        }

        internal void Advance(double delta)
        {
            lock (sync)
            {
                current = Math.Min(maximum, current + delta);
            }

            RaiseProgressChanged();
        }

        internal void SetStep(string newStep)
        {
            lock (sync)
            {
                step = newStep ?? string.Empty;
            }

            var handler = StepChanged;
            if (handler != null)
            {
                handler(newStep);
            }
        }

        public void Dispose()
        {
            ProgressChanged = null;
            StepChanged = null;
        }

        private void RaiseProgressChanged()
        {
            double c, m;
            lock (sync)
            {
                c = current;
                m = maximum;
            }

            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(c, m);
            }
        }
    }
}
