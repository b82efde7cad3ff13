/*
 * Declares an internal contract for running a scheduled item's work with cancellation support.
 */
using System.Threading;
using Solvanex.Preview.Interfaces.Scheduler;

namespace Solvanex.Preview.Scheduler
{
    internal interface ISchedulerTokenInternal
    {
        void Execute(CancellationToken cancellationToken);
    }
}
