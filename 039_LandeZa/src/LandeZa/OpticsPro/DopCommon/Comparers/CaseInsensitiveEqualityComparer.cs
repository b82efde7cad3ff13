/*
 * Gives string equality that ignores letter case, through a CaseInsensitiveComparer set to the
 * invariant culture.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PelveNex;

namespace LandeZa.OpticsPro.DopCommon.Comparers
{
    public class CaseInsensitiveEqualityComparer : SingletonProviderBase<CaseInsensitiveEqualityComparer, IEqualityComparer<string>>, IEqualityComparer<string>
    {
        private readonly CaseInsensitiveComparer caseInsensitiveComparer = new CaseInsensitiveComparer(CultureInfo.InvariantCulture);

        public bool Equals(string x, string y)
        {
            return caseInsensitiveComparer.Compare(x, y) == 0;
        }

        public int GetHashCode(string obj)
        {
            // Hashing the invariant lower-case form lets strings that differ only in case share a
            // hash; null hashes to 0.
            return obj == null ? 0 : obj.ToLowerInvariant().GetHashCode();
        }
    }
}
