/*
 * Job counters and worker-thread limit behind a queue; each increment and decrement method returns
 * an integer count.
 */
namespace PelveNex.Threading
{
    public interface IThreadController
    {
        uint MaxConcurrentThreads { get; }

        int ConcurrentThreads { get; }

        int JobsInProcess { get; }

        int JobsInProcessOrAwaiting { get; }

        int IncrementJobsInProcessOrAwaiting();

        int DecrementJobsInProcessOrAwaiting();

        int IncrementJobsInProcess();

        int DecrementJobsInProcess();
    }
}
