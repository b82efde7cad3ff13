/*
 * A target that queues processing, with an image-changed handler and a priority, or queues
 * preparation.
 */
namespace Solvanex.Preview.Interfaces
{
    using System;

    using Solvanex.Preview.Interfaces.Scheduler;

    public interface IScheduledTarget : ITarget, IDisposable
    {
        void EnqueueProcess(ImageChangedHandler imageChangedHandler, ProcessingPriority priority);

        void EnqueuePrepare();
    }
}
