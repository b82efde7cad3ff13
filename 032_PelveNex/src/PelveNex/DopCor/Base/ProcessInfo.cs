/*
 * Tracks the state of one process run: collected errors, paths of saved images, a cancellation
 * flag, and the current step and progress taken from an attached AgentRunner. The runner's
 * StepChanged and ProgressChanged events are turned into readable CurrentStep text and a
 * percentage in Progression. Both raise PropertyChanged only when the value actually changes. A
 * runner is attached once with AssignAgentRunner and must be detached with ResetAgentRunner before
 * another can be attached. Cancel sets the local flag and, if a runner is attached, forwards the
 * cancel to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Linq.Expressions;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.DataBinding.Extensions;
using PelveNex.DopCor.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace PelveNex.DopCor.Base
{
    internal abstract class ProcessInfo : IProcessInfo
    {
        #region Private Fields

        /// <summary>
        /// Captures a word with a bracketed word as "node", and the word after the last following
        /// dot as "step"; for example "Loader[A1].x.Run" gives node "Loader[A1]" and step "Run".
        /// </summary>
        private static readonly Regex StepRegex = new Regex(@"(?<node>\w+\[\w+\]).*\.(?<step>\w+)");

        private readonly List<Exception> errors = new List<Exception>();
        /// <summary>
        /// Keyed by output settings, so recording a second path for the same settings makes
        /// Dictionary.Add throw.
        /// </summary>
        private readonly Dictionary<IFileOutputSettings, string> savedImages = new Dictionary<IFileOutputSettings, string>();

        /// <summary>
        /// Only Cancel sets this, and nothing here clears it.
        /// </summary>
        private bool isCancelled;
        private string currentStep;
        private uint progression;
        private AgentRunner agentRunner;

        #endregion

        #region Public Properties

        /// <summary>
        /// Only code in the same assembly can assign the settings.
        /// </summary>
        public IProcessSettings Settings { get; internal set; }

        public bool IsCancelled
        {
            get { return isCancelled; }
        }

        public bool HasErrors { get { return Errors.Any(); } }

        public IEnumerable<Exception> Errors { get { return this.errors; } }

        public IDictionary<IFileOutputSettings, string> SavedImages { get { return this.savedImages; } }

        public string CurrentStep
        {
            get
            { return currentStep; }
            set
            {
                // Skipping equal values keeps repeated runner events from raising redundant change
                // notifications.
                if(currentStep == value) {
                    return;
                }
                currentStep = value;
                RaisePropertyChanged(() => CurrentStep);
            }
        }

        public uint Progression
        {
            get
            { return progression; }
            set
            {
                if(progression == value) {
                    return;
                }
                progression = value;
                RaisePropertyChanged(() => Progression);
            }
        }

        #endregion

        #region Public Methods

        public void AppendError(Exception exception)
        {
            // HasErrors is read before the add so its change is announced only on the transition
            // from no errors to some.
            bool hadErrors = HasErrors;

            this.errors.Add(exception);
            // ErrorAdded fires for every error, not just the first.
            this.RaiseErrorAdded(exception);

            if(!hadErrors) {
                this.RaisePropertyChanged(() => HasErrors);
            }
        }

        public void AppendError(string format, params object[] args)
        {
            AppendError(new Exception(string.Format(format, args)));
        }

        public void AppendSavedImage(IFileOutputSettings outputSettings, string filePath)
        {
            this.savedImages.Add(outputSettings, filePath);
        }

        public void AssignAgentRunner(AgentRunner runner)
        {
            if(runner == null)
                throw new System.ArgumentNullException(nameof(runner));

            // A second assignment would subscribe this object to two runners' events.
            if(this.agentRunner != null)
                throw new Exception("Agent runner must be assigned only once");

            this.agentRunner = runner;
            this.agentRunner.StepChanged += RunnerStepChanged;
            this.agentRunner.ProgressChanged += RunnerProgressChanged;
        }

        /// <summary>
        /// Assumes a runner is attached; clearing the field afterwards lets AssignAgentRunner
        /// accept a new one.
        /// </summary>
        public void ResetAgentRunner()
        {
            this.agentRunner.StepChanged -= RunnerStepChanged;
            this.agentRunner.ProgressChanged -= RunnerProgressChanged;
            this.agentRunner = null;
        }

        public void Cancel()
        {
            this.isCancelled = true;

            // The flag is set even when no runner is attached, so a later run can still see the
            // cancellation.
            if(this.agentRunner != null) {
                this.agentRunner.Cancel();
            }
        }

        #endregion

        #region Events

        public event ErrorEventHandler ErrorAdded;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaiseErrorAdded(Exception exception)
        {
            var handler = this.ErrorAdded;

            if(handler != null) {
                handler(exception);
            }
        }

        protected virtual void RaisePropertyChanged(Expression<Func<object>> expression)
        {
            this.PropertyChanged.Notify(expression);
        }

        #endregion

        #region Private Methods

        private void RunnerStepChanged(string step)
        {
            Match match = StepRegex.Match(step);

            if(match.Success) {
                // With the example above this yields "Run on Loader[A1]".
                this.CurrentStep = string.Format("{0} on {1}", match.Groups["step"], match.Groups["node"]);
            } else {
                // Step text that does not fit the pattern is raised as an exception inside the
                // runner's event call.
                throw new Exception("Invalid regular expression");
            }
        }

        private void RunnerProgressChanged(double current, double maximum)
        {
            // The percentage is truncated by the cast: current 2 of maximum 3 gives 66.67, stored
            // as 66.
            Progression = (uint)(current / maximum * 100);
        }

        #endregion

        /// <summary>
        /// Runner subscriptions are removed only through ResetAgentRunner, not here.
        /// </summary>
        public void Dispose() { }
    }
}
