/*
 * Lets a caller raise a source's item-change notification with a CollectionChangeAction.
 */
using System.ComponentModel;

namespace LandeZa.OpticsPro.Interfaces
{
    public interface INotifiableDopSource
    {
        void RaiseSourceItemsChanged(CollectionChangeAction action);
    }
}
