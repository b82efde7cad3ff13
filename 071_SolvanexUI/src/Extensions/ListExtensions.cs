/*
 * Yields list items alternately from the front and the back, moving inward, e.g. [a,b,c,d] gives
 * a,d,b,c, or d,a,c,b when startWithBeginning is false.
 */
using System.Collections.Generic;
using System;
using PostSharp.Patterns.Contracts;

namespace Solvanex.UI.Extensions
{
    public static class ListExtensions
    {
        public static IEnumerable<T> Alternate<T>([NotNull] this IList<T> items, bool startWithBeginning = true)
        {
            var even = startWithBeginning ? 0 : 1;
            var maxIndex = items.Count - 1;
            for (var i = 0; i < items.Count; i++)
            {
                if (i % 2 == even)
                {
                    yield return items[i / 2];
                }
                else
                {
                    yield return items[maxIndex - (int)Math.Floor(i / 2.0)];
                }
            }
        }
    }
}
