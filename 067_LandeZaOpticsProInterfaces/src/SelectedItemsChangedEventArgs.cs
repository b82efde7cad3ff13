/*
 * Event data pairing a list with its selected items. The sequence is stored by reference, so a
 * lazy enumerable is only evaluated when handlers iterate it.
 */
using System.Collections.Generic;

namespace LandeZa.OpticsPro.Interfaces
{    
    public class SelectedItemsChangedEventArgs : System.EventArgs
    {
        public SelectedItemsChangedEventArgs(IDopList list, IEnumerable<IDopItem> items)
        {
            DopList = list;
            SelectedDopItems = items;
        }
        public IDopList DopList { get; private set; }
        public IEnumerable<IDopItem> SelectedDopItems { get; private set; }
    }
}
