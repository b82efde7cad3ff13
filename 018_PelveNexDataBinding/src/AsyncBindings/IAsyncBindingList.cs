/*
 * Internal contract through which a BindingLoadingJob reads a list's three work stores. The job
 * also calls back through it to insert, remove or re-announce items, change binding state and
 * replay notifications.
 */
using System.Collections.Generic;
using System.Threading;
using PelveNex.DataBinding.Base;

namespace PelveNex.DataBinding.AsyncBindings
{
    internal interface IAsyncBindingList
    {
        Queue<KeyValuePair<AsyncBindingAction, IAsyncBindingItem>> AsyncItems { get; }

        Queue<IAsyncBindingEvent> AsyncEvents { get; }

        SafeList<IAsyncBindingItem> AsyncLoadingItems { get; }

        void AddItemInBinding(IAsyncBindingItem item);

        void RemoveItemFromBinding(IAsyncBindingItem item);

        void RaiseItemRefreshedInBinding(IAsyncBindingItem item);

        void SetBindingState(eBindingState bindingState);

        void OnListChangedInternalInvoke(SendOrPostCallback d, object state);
    }
}
