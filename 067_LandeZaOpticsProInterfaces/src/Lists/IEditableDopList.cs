namespace LandeZa.OpticsPro.Interfaces.Lists {
    using System.Collections.Generic;

    public interface IEditableDopList : IDopList {
        void AddItem(IDopItem item);
        /// <summary>
        /// Adds items to the list
        /// </summary>
        /// <param name="items"></param>
        /// <returns>the number of new items successfully added</returns>
        int AddItems(IEnumerable<IDopItem> items);
        /// <summary>
        /// Callers ask CanRemove before calling RemoveItem or RemoveItems.
        /// </summary>
        bool CanRemove();
        void RemoveItem(IDopItem item);
        void RemoveItems(IEnumerable<IDopItem> items);
        /// <summary>
        /// Callers check CanDrop before calling Drop with the same data.
        /// </summary>
        bool CanDrop(IDropData dropData);
        void Drop(IDropData dropData);
    }
}
