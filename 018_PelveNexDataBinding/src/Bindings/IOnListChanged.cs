/*
 * Contract for receiving a list change from a sender with ListChangedEventArgs.
 */
using System.ComponentModel;

namespace PelveNex.DataBinding.Bindings
{
    public interface IOnListChanged
    {
        void OnListChanged(object sender, ListChangedEventArgs ev);
    }
}
