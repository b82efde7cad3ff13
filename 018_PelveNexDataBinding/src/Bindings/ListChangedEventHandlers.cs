/*
 * Four list-change delegate shapes. The buffered forms pass only a ListChangedType, the others
 * full ListChangedEventArgs. AsyncBindingList tells them apart in ClearItems.
 */
using System.ComponentModel;

namespace PelveNex.DataBinding.Bindings
{
    public delegate void ListChangedPostBufferedEventHandler(object sender, ListChangedType e);

    public delegate void ListChangedPostEventHandler(object sender, ListChangedEventArgs e);

    public delegate void ListChangedPreBufferedEventHandler(object sender, ListChangedType e);

    public delegate void ListChangedPreEventHandler(object sender, ListChangedEventArgs e);
}
