/*
 * Puts process, prepare and cleanup tokens into one prioritized background queue. A worker runs
 * each one by calling its Execute with the queue's cancellation token. Process and prepare tokens
 * are returned to the caller, whose token.Cancel flags the token and calls back into Cancel here.
 * Computed is raised for every item the queue reports cancelled, and for finished items only when
 * they are not flagged cancelled.
 */
using System;
using System.Threading;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Scheduler;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.Threading;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Scheduler
{
    public class ProcessingScheduler : IProcessingScheduler
    {
        private readonly PrioritizedBackgroundQueue<ISchedulerToken> processingQueue;

        public ProcessingScheduler()
        {
            processingQueue = new PrioritizedBackgroundQueue<ISchedulerToken>(HandleUpdateRequest, new StandardThreadProvider(ThreadPriority.Normal, 2000), 1, true);
            processingQueue.WorkItemCancelled += OnWorkItemCancelled;
            processingQueue.WorkItemFinished += OnWorkItemComputed;
        }

        public event Action<ISchedulerToken> Computed;

        public void Dispose()
        {
            // The handlers are detached first, so events the queue may raise while it is being
            // disposed do not reach Computed.
            processingQueue.WorkItemCancelled -= OnWorkItemCancelled;
            processingQueue.WorkItemFinished -= OnWorkItemComputed;
            processingQueue.Dispose();
        }

        public ISchedulerToken EnqueueProcess([NotNull]ITarget target, [NotNull]ImageChangedHandler imageChangedHandler, ProcessingPriority priority)
        {
            var token = new ProcessingToken(this, target, imageChangedHandler);
            processingQueue.AddWorkItem(token, (int)priority);
            return token;
        }

        public ISchedulerToken EnqueuePrepare([NotNull]ITarget target, ProcessingPriority priority)
        {
            var token = new PrepareToken(target, this);
            processingQueue.AddWorkItem(token, (int)priority);
            return token;
        }

        public void EnqueueClean([NotNull] IDisposable disposable)
        {
            var token = new CleanupToken(disposable);
            // Cleanup uses a fixed priority of -1000 instead of a caller-supplied one.
            processingQueue.AddWorkItem(token, -1000);
        }

        public void Cancel([NotNull] ISchedulerToken token)
        {
            processingQueue.Cancel(token);
        }

        /// <summary>
        /// Each Enqueue method here adds a token class that implements ISchedulerTokenInternal, so
        /// this cast succeeds for those tokens.
        /// </summary>
        private void HandleUpdateRequest(IWorkItem<ISchedulerToken> requestItem)
        {
            ((ISchedulerTokenInternal)requestItem.Item).Execute(requestItem.CancellationToken);
        }

        /// <summary>
        /// A cancelled item still raises Computed, with no IsCancelled check.
        /// </summary>
        private void OnWorkItemCancelled(object sender, ISchedulerToken token)
        {
            if (Computed != null)
            {
                Computed(token);
            }
        }

        /// <summary>
        /// Cancel may flag the token after Execute has already started. The run then finishes
        /// normally, and the flag is what stops it from being reported.
        /// </summary>
        private void OnWorkItemComputed(object sender, ISchedulerToken token)
        {
            if (!token.IsCancelled)
            {
                if (Computed != null)
                {
                    Computed(token);
                }
            }
        }
    }
}
