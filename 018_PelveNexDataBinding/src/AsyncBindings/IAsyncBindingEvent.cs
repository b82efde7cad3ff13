/*
 * A queued callback and its state, replayed later by a loading job.
 */
using System.Threading;

namespace PelveNex.DataBinding.AsyncBindings
{
    public interface IAsyncBindingEvent : IAsyncBindingBase
    {
        SendOrPostCallback d { get; }
        object state { get; }
    }
}
