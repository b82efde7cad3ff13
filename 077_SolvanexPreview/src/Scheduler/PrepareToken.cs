/*
 * A scheduler work item that asks its target to request feedback values, passing the queue's
 * cancellation token. Cancel flags the token and hands it to the scheduler's Cancel. Any exception
 * from the request is logged at debug level and swallowed, so it never leaves Execute.
 */
using System;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Scheduler;
using PostSharp.Patterns.Contracts;
using System.Threading;
using PelveNex.Logger.Extension;

namespace Solvanex.Preview.Scheduler
{
    internal class PrepareToken : ISchedulerToken, ISchedulerTokenInternal
    {
        private readonly IProcessingScheduler processingScheduler;
        private readonly ITarget target;

        public PrepareToken([NotNull]ITarget target, [NotNull] IProcessingScheduler processingScheduler)
        {
            this.processingScheduler = processingScheduler;
            this.target = target;
        }

        public ITarget Target
        {
            get
            {
                return target;
            }
        }

        public bool IsCancelled { get; private set; }

        public void Cancel()
        {
            // The flag is set before the scheduler cancels, so if the item finishes anyway the
            // scheduler's finished handler sees IsCancelled and skips Computed.
            IsCancelled = true;
            processingScheduler.Cancel(this);
        }

        public void Execute(CancellationToken cancellationToken)
        {
            try
            {
                // The target registers itself with its preview agent on the first request.
                target.RequestFeedbackValues(cancellationToken);
            }
            catch (Exception exception)
            {
                Log.Helper.Preview().Debug(exception, "Preparetoken of processingScheduler ignored throwed exception");
                // Ignore
            }
        }
    }
}
