/*
 * Runs an external application as one export task and reports it through a 0–100 progression and a
 * manual-reset event. Execute launches synchronously on the calling thread through the injected
 * process runner. It moves the status from Waiting to Running and then to Finished, or to Error
 * with the failure wrapped together with the application path. Cancel and both outcomes all go
 * through FinishTask, which accepts only the first final status and signals waiters, so
 * WaitForCompletion returns once the task has ended in any way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.Tasks;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Common.Tasks
{
    public class LaunchApplicationTask : IExportTask
    {
        private readonly IApplicationArgumentsProvider argumentsProvider;
        private readonly IProcessRunner processRunner;
        private readonly LandeZa.OpticsPro.DopCommon.Progression.Progression progression;
        private readonly ManualResetEvent waitForCompletion;
        private readonly string applicationPath;

        public LaunchApplicationTask(IProcessRunner processRunner, string applicationPath, IApplicationArgumentsProvider argumentsProvider)
            : this(processRunner, applicationPath)
        {
            if (argumentsProvider == null)
            {
                throw new ArgumentNullException("argumentsProvider");
            }

            this.argumentsProvider = argumentsProvider;
        }

        /// <summary>
        /// Both constructors check the runner and the path; without an arguments provider the
        /// application is started with no arguments.
        /// </summary>
        public LaunchApplicationTask(IProcessRunner processRunner, string applicationPath)
        {
            if (processRunner == null)
            {
                throw new ArgumentNullException("processRunner");
            }

            if (applicationPath == null)
            {
                throw new ArgumentNullException("applicationPath");
            }

            if (applicationPath.Length == 0)
            {
                throw new ArgumentException("The application path cannot be an empty string.", "applicationPath");
            }

            this.processRunner = processRunner;
            this.applicationPath = applicationPath;

            this.waitForCompletion = new ManualResetEvent(false);
            this.progression = new LandeZa.OpticsPro.DopCommon.Progression.Progression(0, 100, true)
            {
                Status = ProgressionStatus.Waiting
            };
        }

        public IProgression Progression
        {
            get { return this.progression; }
        }

        public ExportFeature Features
        {
            get { return ExportFeature.None; }
        }

        public void Execute()
        {
            // A task cancelled before it runs never starts the process; its event was already set
            // by Cancel.
            if (this.progression.Status == ProgressionStatus.Cancelling ||
                this.progression.Status == ProgressionStatus.Cancelled)
            {
                return;
            }

            this.progression.Status = ProgressionStatus.Running;

            try
            {
                this.LaunchApplication();

                this.FinishTask(ProgressionStatus.Finished);
            }
            catch (System.Exception error)
            {
                this.FinishTask(ProgressionStatus.Error, error: new LaunchApplicationException(this.applicationPath, error));
            }
        }

        /// <summary>
        /// A timeout of -1 waits indefinitely; false means the timeout elapsed first, and since the
        /// event stays set, later calls return true at once.
        /// </summary>
        public bool WaitForCompletion(int millisecondsTimeout = -1)
        {
            return this.waitForCompletion.WaitOne(millisecondsTimeout);
        }

        public void Cancel()
        {
            this.FinishTask(ProgressionStatus.Cancelled);
        }

        private void LaunchApplication()
        {
            if (this.argumentsProvider != null)
            {
                // ToArray reads the provider's sequence once, so Any and Join see the same items;
                // e.g. {"-o", "out"} is passed as the single string "-o out".
                IEnumerable<string> args = this.argumentsProvider.GetArguments().ToArray();
                if (args.Any())
                {
                    this.processRunner.Execute(new ProcessStartInfo(this.applicationPath, String.Join(" ", args)));
                }
            }
            else
            {
                this.processRunner.Execute(new ProcessStartInfo(this.applicationPath));
            }
        }

        private void FinishTask(ProgressionStatus status, System.Exception error = null)
        {
            // Finished, Error and Cancelled are final: a Cancel after the task ended, or a late
            // finish after Cancel, leaves the first outcome in place.
            if (this.progression.Status == ProgressionStatus.Finished ||
                this.progression.Status == ProgressionStatus.Error ||
                this.progression.Status == ProgressionStatus.Cancelled)
            {
                return;
            }

            if (error != null)
            {
                this.progression.Error = error;
            }

            // Current is set to Maximum for every outcome, so the progress shows full even on
            // error or cancellation.
            this.progression.Current = this.progression.Maximum;
            this.progression.Status = status;

            waitForCompletion.Set();
        }
    }
}
