/*
 * Event data for a change of primary selected item. The one-argument constructor leaves
 * OldPrimarySelectedItem null, so handlers must allow for a missing previous item.
 */
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    public class PrimarySelectedItemChangedEventArgs : EventArgs
    {
        public PrimarySelectedItemChangedEventArgs(IDopItem newItem)
        {
            NewPrimarySelectedItem = newItem;
        }

        public PrimarySelectedItemChangedEventArgs(IDopItem newItem, IDopItem oldItem)
        {
            NewPrimarySelectedItem = newItem;
            OldPrimarySelectedItem = oldItem;
        }

        public IDopItem NewPrimarySelectedItem { get; private set; }
        public IDopItem OldPrimarySelectedItem { get; private set; }
    }
}
