using System;
using System.ComponentModel;

namespace PelveNex.DataBinding.AsyncBindings
{
    /// <summary>
    /// An item of an AsyncBindingList: loaded on a job thread, and ordered by CompareTo when the
    /// list adds items sorted. Contravariant, so an item class derived from BaseBindingItem can be
    /// the list's item type.
    /// </summary>
    public interface IBindingItem<in TItem> : IAsyncBindingItem, IComparable<TItem>, INotifyPropertyChanged
    {
    }
}
