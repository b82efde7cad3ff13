/*
 * Wraps a disposable as a scheduler work item whose Execute disposes it on the processing queue;
 * it always reports not cancelled.
 */
using System;
using System.Threading;
using Solvanex.Preview.Interfaces.Scheduler;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Scheduler
{
    internal class CleanupToken : ISchedulerToken, ISchedulerTokenInternal
    {
        private readonly IDisposable disposable;

        public CleanupToken([NotNull] IDisposable disposable)
        {
            this.disposable = disposable;
        }

        public bool IsCancelled
        {
            get { return false; }
        }
        /// <summary>
        /// The scheduler's EnqueueClean does not return this token, and calling Cancel throws
        /// NotSupportedException.
        /// </summary>
        public void Cancel()
        {
            throw new NotSupportedException();
        }

        public void Execute(CancellationToken cancellationToken)
        {
            disposable.Dispose();
        }
    }
}
