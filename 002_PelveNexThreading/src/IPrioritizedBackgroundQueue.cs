/*
 * Queue contract that also takes a priority with each added value.
 */
using System;

namespace PelveNex.Threading
{
    public interface IPrioritizedBackgroundQueue<TItem> : IBackgroundQueue<TItem>, IDisposable
    {
        void AddWorkItem(TItem item, int priority);
    }
}
