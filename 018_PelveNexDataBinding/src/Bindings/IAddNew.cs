/*
 * Contract for reacting to an AddingNew request through AddingNewEventArgs.
 */
using System.ComponentModel;

namespace PelveNex.DataBinding.Bindings
{
    public interface IAddNew
    {
        void OnAddingNew(AddingNewEventArgs e);
    }
}
