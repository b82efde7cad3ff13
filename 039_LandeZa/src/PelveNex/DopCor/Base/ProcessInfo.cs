/*
 * Tracks the state of one processing run for observers: errors, images saved per output setting, a
 * step label, percent progress and a cancel flag. AssignAgentRunner attaches a runner once, and
 * from then on its step and progress events are turned into CurrentStep and Progression. Each of
 * those raises PropertyChanged only when its value really changes. ResetAgentRunner detaches the
 * handlers and must follow an assignment, since it uses the runner without a null check. Cancel
 * sets the flag and passes the cancel on to the runner if one is attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.DataBinding.Extensions;
using PelveNex.DopCor.Interfaces;

namespace PelveNex.DopCor.Base
{
    internal abstract class ProcessInfo : IProcessInfo, INotifyPropertyChanged, IDisposable
    {
        private readonly List<Exception> errors = new List<Exception>();
        private readonly Dictionary<IFileOutputSettings, string> savedImages = new Dictionary<IFileOutputSettings, string>();
        private string currentStep;
        private uint progression;
        private AgentRunner agentRunner;
        private bool isCancelled;
        /// <summary>
        /// Captures a word[digits] node token and the word after the last following dot. For
        /// example, "Pipeline[2].Denoise.Run" gives node "Pipeline[2]" and step "Run", because the
        /// greedy .* backtracks to the last dot.
        /// </summary>
        private static readonly Regex StepRegex = new Regex(@"(?<node>\w+\[\d+\]).*\.(?<step>\w+)");

        protected ProcessInfo()
        {
        }


        public event ErrorEventHandler ErrorAdded;

        public event PropertyChangedEventHandler PropertyChanged;

        public IProcessSettings Settings { get; internal set; }

        public bool IsCancelled
        {
            get { return isCancelled; }
        }

        public bool HasErrors
        {
            get { return errors.Any(); }
        }

        public IEnumerable<Exception> Errors
        {
            get { return errors; }
        }

        public IDictionary<IFileOutputSettings, string> SavedImages
        {
            get { return savedImages; }
        }

        public string CurrentStep
        {
            get { return currentStep; }
            set
            {
                if (currentStep == value)
                {
                    return;
                }
                currentStep = value;
                RaisePropertyChanged(() => CurrentStep);
            }
        }

        public uint Progression
        {
            get { return progression; }
            set
            {
                if (progression == value)
                {
                    return;
                }
                progression = value;
                RaisePropertyChanged(() => Progression);
            }
        }

        public void AppendError(Exception exception)
        {
            // HasErrors is read before the add, so its PropertyChanged fires only for the first
            // error, when it turns from false to true. ErrorAdded fires for every error.
            var hasErrors = HasErrors;

            errors.Add(exception);
            RaiseErrorAdded(exception);

            if (!hasErrors)
            {
                RaisePropertyChanged(() => HasErrors);
            }
        }


        public void AppendError(string format, params object[] args)
        {
            // The message is built with String.Format, so a format with placeholders that args
            // cannot fill throws here.
            AppendError(new Exception(String.Format(format, args)));
        }

        public void AppendSavedImage(IFileOutputSettings outputSettings, string filePath)
        {
            // Dictionary.Add throws if the same output settings key is added a second time.
            savedImages.Add(outputSettings, filePath);
        }

        public void AssignAgentRunner(AgentRunner runner)
        {
            if (runner == null)
            {
                throw new ArgumentNullException("runner");
            }
            // A second assignment throws and keeps the old runner, so ResetAgentRunner has to run
            // before another runner is assigned.
            if (agentRunner != null)
            {
                throw new Exception("Agent runner must be assigned only once");
            }
            agentRunner = runner;
            agentRunner.StepChanged += RunnerStepChanged;
            agentRunner.ProgressChanged += RunnerProgressChanged;
        }

        public void ResetAgentRunner()
        {
            agentRunner.StepChanged -= RunnerStepChanged;
            agentRunner.ProgressChanged -= RunnerProgressChanged;
            agentRunner = null;
        }

        public void Cancel()
        {
            isCancelled = true;
            // The flag is set even when no runner is attached, so IsCancelled reads true from then
            // on.
            if (agentRunner != null)
            {
                agentRunner.Cancel();
            }
        }

        public void Dispose()
        {
        }

        protected virtual void RaiseErrorAdded(Exception exception)
        {
            // Copying to a local first means a handler removed between the check and the call
            // cannot cause a null invocation.
            var eh = ErrorAdded;
            if (eh != null)
            {
                eh(exception);
            }
        }

        protected virtual void RaisePropertyChanged(Expression<Func<object>> expression)
        {
            PropertyChanged.Notify(expression);
        }

        #region Event handlers

        private void RunnerStepChanged(string step)
        {
            var match = StepRegex.Match(step);
            if (match.Success)
            {
                CurrentStep = String.Format("{0} on {1}", match.Groups["step"], match.Groups["node"]);
            }
            else
            {
                // A step text without a node[index] token followed by a dotted word makes this
                // throw from inside the runner's event handler.
                throw new Exception("Invalid regular expression");
            }
        }

        private void RunnerProgressChanged(double current, double maximum)
        {
            // Gives a whole percent, truncated. For example, 37 of 150 is 24.67, stored as 24.
            Progression = (uint)(current / maximum * 100.0);
        }

        #endregion
    }
}
