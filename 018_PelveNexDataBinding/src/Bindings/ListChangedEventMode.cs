/*
 * Two modes for list-change notification: Immediate and Buffered.
 */
namespace PelveNex.DataBinding.Bindings
{
    public enum ListChangedEventMode
    {
        Immediate,
        Buffered
    }
}
