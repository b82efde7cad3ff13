/*
 * Public view of a queued value, its cancelled state and a cancellation token.
 */
using System;
using System.Threading;

namespace PelveNex.Threading
{
    public interface IWorkItem<TItem>
    {
        event Action<IWorkItem<TItem>> Cancelled;

        TItem Item { get; }

        bool IsCancelled { get; }

        CancellationToken CancellationToken { get; }
    }
}
