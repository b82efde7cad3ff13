/*
 * Returns items in sorted order, either all of them, with an optional forced refresh defaulting to
 * false, or only the selected ones.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Collections.Generic;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface ISortedItemsProvider : ISharedModule
    {
        IEnumerable<IDopItem> GetSortedItems(bool forceRefresh = false);
        IEnumerable<IDopItem> GetSortedSelectedItems();
    }
}
