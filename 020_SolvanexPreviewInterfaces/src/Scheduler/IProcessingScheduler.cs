/*
 * Queues processing, preparation and cleanup work for targets. It returns tokens that can cancel
 * an entry and raises Computed with a token.
 */
namespace Solvanex.Preview.Interfaces.Scheduler
{
    using System;

    public interface IProcessingScheduler
    {
        event Action<ISchedulerToken> Computed;

        ISchedulerToken EnqueueProcess(ITarget target, ImageChangedHandler imageChangedHandler, ProcessingPriority priority);

        ISchedulerToken EnqueuePrepare(ITarget target, ProcessingPriority priority);

        void EnqueueClean(IDisposable disposable);

        void Cancel(ISchedulerToken token);
    }
}
