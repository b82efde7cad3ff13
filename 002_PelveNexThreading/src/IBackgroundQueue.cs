/*
 * Contract for a queue that processes values in the background: adding and cancelling values,
 * waiting for pending jobs, reading job counters and subscribing to each stage of an item's life.
 */
using System;

namespace PelveNex.Threading
{
    public interface IBackgroundQueue<TItem> : IDisposable
    {
        event Action<object, TItem> WorkItemCancelled;
        event Action<object, TItem> WorkItemAdded;
        event Action<object, TItem> WorkItemStarted;
        event Action<object, TItem> WorkItemFinished;
        event Action<object, TItem, Exception> WorkItemThrewException;
        event Action<object> QueueEmptied;

        void AddWorkItem(TItem item);

        void Cancel(TItem item);

        void CancelAll();

        void WaitForCompletion();

        bool WaitForCompletion(int millisecondsTimeout);

        int JobsInProcess { get; }

        int JobsInProcessOrAwaiting { get; }

        uint MaxConcurrentThreads { get; }

        string QueueName { get; set; }
    }
}
