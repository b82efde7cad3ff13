/*
 * An item a job loads or refreshes; false from RefreshAsync makes the list remove it.
 */
using System;

namespace PelveNex.DataBinding.AsyncBindings
{
    public interface IAsyncBindingItem : IDisposable, IAsyncBindingBase
    {
        Boolean LoadAsync();

        Boolean RefreshAsync();

        BindingItemState BindingItemState { get; }

        Boolean Disposed { get; }
    }
}
