/*
 * Hands each action to a background queue built on a thread-pool thread provider, which calls
 * ExecuteAsyncAction to invoke it; Dispose disposes that queue.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Preview.Interfaces.Scheduler;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Threading;

namespace Solvanex.Preview.Scheduler
{
    /// <summary>
    /// NonShared makes each MEF import create its own instance, and so its own background queue.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EventsQueue : IEventsQueue
    {
        private readonly BackgroundQueue<Action> asyncEventsQueue;

        public EventsQueue()
        {
            asyncEventsQueue = new BackgroundQueue<Action>(ExecuteAsyncAction, new ThreadPoolThreadProvider(), 1, false);
        }

        public void Dispose()
        {
            asyncEventsQueue.Dispose();
        }

        public void Enqueue(Action action)
        {
            asyncEventsQueue.AddWorkItem(action);
        }

        private void ExecuteAsyncAction(IWorkItem<Action> workItem)
        {
            workItem.Item();
        }
    }
}
