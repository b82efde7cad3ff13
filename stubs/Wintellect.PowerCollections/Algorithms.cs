// Stand-in for Wintellect.PowerCollections.Algorithms (library not served here): only the
// members the code calls, with the library's behaviour.
using System;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public static class Algorithms
    {
        /// <summary>
        /// Searches a list sorted by the natural ordering of T. Returns how many items equal item;
        /// index is the first of them, or, when none is found, where item would be inserted to keep
        /// the list sorted.
        /// </summary>
        public static int BinarySearch<T>(IList<T> list, T item, out int index) where T : IComparable<T>
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            Comparer<T> comparer = Comparer<T>.Default;

            // First index whose item is not less than item.
            int low = 0, high = list.Count;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (comparer.Compare(list[mid], item) < 0)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            index = low;

            // First index whose item is greater than item.
            high = list.Count;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (comparer.Compare(list[mid], item) <= 0)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            return low - index;
        }
    }
}
