/*
 * Yields 0 up to count - 1, so 3.Times() gives 0, 1, 2 and 0.Times() gives nothing.
 */
using System;
using System.Collections.Generic;

namespace PelveNex.Extensions
{
    public static class IntExtensions
    {
        public static IEnumerable<int> Times(this int count)
        {
            // Because this is inside an iterator, the throw happens on first enumeration, not at
            // the call.
            if (count < 0)
                throw new IndexOutOfRangeException("count");

            int i = 0;
            while (i < count)
            {
                yield return i;
                ++i;
            }
        }

        public static IEnumerable<uint> Times(this uint count)
        {
            uint i = 0;
            while (i < count)
            {
                yield return i;
                ++i;
            }
        }

    }
}
