// Stand-in for Wintellect.PowerCollections.MultiDictionary<TKey, TValue> (library not served here):
// only the members the code calls (101_PelveNexProfiles), with the library's behaviour.
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// A dictionary that holds several values per key. Without allowDuplicateValues, adding a
    /// value already held under the same key does nothing.
    /// </summary>
    public class MultiDictionary<TKey, TValue>
    {
        private readonly bool allowDuplicateValues;
        private readonly Dictionary<TKey, List<TValue>> items = new Dictionary<TKey, List<TValue>>();

        public MultiDictionary(bool allowDuplicateValues)
        {
            this.allowDuplicateValues = allowDuplicateValues;
        }

        /// <summary>
        /// Every value under every key.
        /// </summary>
        public ICollection<TValue> Values
        {
            get { return items.Values.SelectMany(values => values).ToList(); }
        }

        public void Add(TKey key, TValue value)
        {
            List<TValue> values;
            if (!items.TryGetValue(key, out values))
            {
                values = new List<TValue>();
                items.Add(key, values);
            }
            if (allowDuplicateValues || !values.Contains(value))
            {
                values.Add(value);
            }
        }
    }
}
