namespace PelveNex.DataBinding.AsyncBindings
{
    /// <summary>
    /// Common base of what a loading job takes from a list's queues: an item to load or refresh,
    /// or a change notice to raise.
    /// </summary>
    public interface IAsyncBindingBase
    {
    }
}
