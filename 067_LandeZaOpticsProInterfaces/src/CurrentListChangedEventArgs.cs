/*
 * Event data pairing the list that was current before a switch with the list now current; both are
 * fixed at construction.
 */
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    public class CurrentListChangedEventArgs : EventArgs
    {
        public CurrentListChangedEventArgs(IDopList previousList, IDopList currentList)
        {
            PreviousList = previousList;
            CurrentList = currentList;
        }

        public IDopList PreviousList { get; private set; }
        public IDopList CurrentList { get; private set; }
    }
}
