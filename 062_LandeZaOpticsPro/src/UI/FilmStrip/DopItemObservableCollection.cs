using System;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// Extend SafeObservableCollection to allow some actions before any called of OnCollectionChanged events.
    /// This is:
    /// * 1) Clearing the collection
    /// * 2) Removing Item
    /// </summary>
    public class DopItemObservableCollection : SafeObservableCollection<DopItemViewModel>
    {
        public event Action ClearingItems;
        public event Action ItemRemoving;


        /// <summary>
        /// ClearingItems fires while the items are still present, so handlers can still read them.
        /// </summary>
        protected override void ClearItems()
        {
            var handler = ClearingItems;
            if (handler != null)
                handler();
            
            base.ClearItems();
        }

        /// <summary>
        /// ItemRemoving fires before removal and carries no index, so handlers cannot tell which
        /// item is going.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            var handler = ItemRemoving;
            if (handler != null)
                handler();
            base.RemoveItem(index);
        }
    }
}
