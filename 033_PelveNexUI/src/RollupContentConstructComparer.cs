/*
 * Adapts RollupContent.CompareForConstruct to IComparer so lists of rollups can be sorted by
 * level, sequence, then ID GUID.
 */
using System.Collections.Generic;

namespace PelveNex.UI
{
    public class RollupContentConstructComparer : IComparer<RollupContent>
    {
        public int Compare(RollupContent x, RollupContent y)
        {
            return RollupContent.CompareForConstruct(x, y);
        }
    }
}
