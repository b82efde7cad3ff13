namespace PelveNex.DataBinding.AsyncBindings
{
    /// <summary>
    /// Only Load and Refresh are queued per item. FireEvent marks an event taken from the event
    /// queue; every other value makes the job throw.
    /// </summary>
    internal enum AsyncBindingAction
    {
        Undefined,
        Load,
        Refresh,
        FireEvent,
        FlushEvents
    }
}
