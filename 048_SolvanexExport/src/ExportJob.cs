/*
 * Wraps one export task so it can be run, shown in a progress dialog, cancelled and cleaned up.
 * The constructor wraps the task's progression in a weighted decorator, and that decorator is what
 * the dialog, CanCancel and Progression all use. Execute runs synchronously: it shows the dialog,
 * starts the task, waits for it, and then disposes the session. Cancel only marks the job and
 * forwards to the task while the weighted progression is still waiting or running. Dispose is
 * meant to follow Execute, as the service's direct-run path does, and releases the progression,
 * the task and the post command.
 */
namespace Solvanex.Export
{
    using System;
    using LandeZa.OpticsPro.DopCommon.Progression;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Progression;
    using LandeZa.OpticsPro.Common.Globalization;
    using Solvanex.Analytics.Attributes;
    using Solvanex.Analytics.Interfaces;
    using Solvanex.Export.Interfaces;
    using Solvanex.Export.Interfaces.ActionCommand;
    using Solvanex.Export.Interfaces.Job;
    using Solvanex.Export.Interfaces.Session;
    using Solvanex.Export.Interfaces.Tasks;

    [AnalyticsObject(AnalyticsObjectKeys.ExportJob.ObjectKey)]
    [AnalyticsPayload(AnalyticsObjectKeys.ExportJob.PluginNameKey, Resources.ExportPlugin_Developer_Name)]
    internal class ExportJob : IExportJob
    {
        private readonly IExportPlugin exportPlugin;
        private readonly IExportSession exportSession;
        private readonly IExportTask exportTask;
        private readonly IProgressionWindowService progressionWindowService;
        private readonly IProgressionWindowOptions progressionWindowOptions;
        private readonly IProgressionFormatter progresionFormatter;
        private readonly IDescription description;
        private readonly IWeightedProgression progression;
        private readonly IActionCommandDescriptor postCommandDescriptor;

        /// <summary>
        /// Only Cancel sets this flag. Once it is set, Execute skips the task entirely and
        /// CanCancel stays false, so a repeated Cancel does nothing.
        /// </summary>
        private bool isCancelled;

        private ExportMethod method;

        public ExportJob(
            IExportPlugin exportPlugin,
            IExportSession exportSession,
            IExportTask exportTask,
            IProgressionWindowService progressionWindowService,
            IProgressionWindowOptions progressionWindowOptions,
            IProgressionFormatter progresionFormatter,
            IDescription description,
            ExportMethod method,
            double weight = 1.0d,
            IActionCommandDescriptor postCommandDescriptor = null)
        {
            // The session and the post-command descriptor are not checked and may be null. A null
            // session just makes the disposal step in Execute do nothing.
            if (exportPlugin == null) throw new ArgumentNullException("exportPlugin");
            if (exportTask == null) throw new ArgumentNullException("exportTask");
            if (progressionWindowService == null) throw new ArgumentNullException("progressionWindowService");
            if (progressionWindowOptions == null) throw new ArgumentNullException("progressionWindowOptions");
            if (progresionFormatter == null) throw new ArgumentNullException("progresionFormatter");
            if (description == null) throw new ArgumentNullException("description");

            this.exportPlugin = exportPlugin;
            this.exportSession = exportSession;
            this.exportTask = exportTask;
            this.progressionWindowService = progressionWindowService;
            this.progressionWindowOptions = progressionWindowOptions;
            this.progresionFormatter = progresionFormatter;
            this.description = description;
            this.method = method;
            this.postCommandDescriptor = postCommandDescriptor;

            // With the default weight the decorator carries 1.0. The service passes the item count
            // instead, so a three-item export is created with weight 3.
            this.progression = new WeightedProgressionDecorator(this.exportTask.Progression, weight);
        }

        public bool CanCancel
        {
            get
            {
                // A job is cancellable only before it ends. Status Waiting or Running gives true
                // unless Cancel already ran; any other status, or a second call after cancelling,
                // gives false.
                return this.isCancelled == false
                    && (this.progression.Status == ProgressionStatus.Waiting || this.progression.Status == ProgressionStatus.Running);
            }
        }

        public IExportPlugin Plugin
        {
            get { return this.exportPlugin; }
        }

        public IExportSession Session
        {
            get { return this.exportSession; }
        }

        public bool IsExecuting { get; private set; }

        public IWeightedProgression Progression
        {
            get { return this.progression; }
        }

        public IDescription Description
        {
            get { return this.description; }
        }

        public IProgressionWindowOptions ProgressionWindowOptions
        {
            get { return this.progressionWindowOptions; }
        }

        public IProgressionFormatter ProgressionFormatter
        {
            get { return this.progresionFormatter; }
        }

        public IActionCommandDescriptor PostCommandDescriptor
        {
            get { return this.postCommandDescriptor; }
        }

        public Interfaces.Tasks.ExportFeature Features
        {
            get { return this.exportTask.Features; }
        }

        /// <summary>
        /// The session is not disposed here, because Execute releases it. The task and the post
        /// command are disposed only when they implement IDisposable.
        /// </summary>
        public void Dispose()
        {
            this.progression.Dispose();

            var disposableTask = this.exportTask as IDisposable;
            if (disposableTask != null)
            {
                disposableTask.Dispose();
            }

            var disposableActionCommand = this.postCommandDescriptor as IDisposable;
            if (disposableActionCommand != null)
            {
                disposableActionCommand.Dispose();
            }
        }

        public void Execute()
        {
            if (this.isCancelled == false)
            {
                // The dialog is opened before the task starts and is handed this job together with
                // the weighted progression and the plugin's options and formatter.
                this.progressionWindowService.ShowProgessionDialog(this.progression, this, this.progressionWindowOptions, this.progresionFormatter);
                this.IsExecuting = true;
                this.exportTask.Execute();
                // This call blocks the calling thread, so IsExecuting is true only between
                // starting the task and this wait returning.
                this.exportTask.WaitForCompletion(-1);
                this.IsExecuting = false;
            }

            // This step sits outside the cancellation check, so a job cancelled before it ran
            // still releases its session.
            var disposableSession = this.Session as IDisposable;
            if (disposableSession != null)
            {
                disposableSession.Dispose();
            }
        }

        public void Cancel()
        {
            // The CanCancel guard keeps the task from being cancelled twice or after it has
            // finished.
            if (this.CanCancel)
            {
                this.isCancelled = true;
                this.exportTask.Cancel();
            }
        }
    }
}
