using System.Collections.Generic;
using Solvanex.Search.Interfaces;
using LandeZa.OpticsPro.DopCommon.Comparers;
using PelveNex;

namespace Solvanex.Search
{
    public class SearchResultItemEqualityComparer : SingletonProviderBase<SearchResultItemEqualityComparer, IEqualityComparer<ISearchResultItem>>, IEqualityComparer<ISearchResultItem>
    {
        readonly IEqualityComparer<string> equalityComparer = CaseInsensitiveEqualityComparer.Instance;

        public bool Equals(ISearchResultItem item1, ISearchResultItem item2)
        {
            // Two null items count as equal, and a null never equals a non-null item.
            if (null == item1)
            {
                if (null == item2)
                {
                    return true;
                }
                else
                {
                    // Only item1 is null.
                    return false;
                }
            }

            if (null == item2)
            {
                // Only item2 is null.
                return false;
            }

            // Searches are done in a case insensitive way.
            // This assumes that items supplied by the search providers do have ids that are unique regardless of case.
            return equalityComparer.Equals(item1.Id, item2.Id);
        }

        public int GetHashCode(ISearchResultItem item)
        {
            // Null items hash to 0, which keeps GetHashCode consistent with Equals treating two
            // nulls as equal.
            return item != null ? equalityComparer.GetHashCode(item.Id) : 0;
        }
    }
}
