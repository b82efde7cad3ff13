/*
 * Handle for one scheduled entry that can cancel it and report whether it was cancelled.
 */
namespace Solvanex.Preview.Interfaces.Scheduler
{
    public interface ISchedulerToken
    {
        void Cancel();

        bool IsCancelled { get; }
    }
}
