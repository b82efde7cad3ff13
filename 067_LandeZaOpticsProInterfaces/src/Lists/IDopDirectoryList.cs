/*
 * Directory-backed list that deletes items' source files and their virtual copies through separate
 * calls.
 */
namespace LandeZa.OpticsPro.Interfaces.Lists {
    using System.Collections.Generic;

    public interface IDopDirectoryList
    {
        void DeleteFileSources(IEnumerable<IDopItem> items);

        void DeleteVirtualCopies(IEnumerable<IDopItem> items);
    }
}
