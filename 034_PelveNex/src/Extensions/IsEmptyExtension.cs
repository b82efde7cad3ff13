/*
 * Reports whether a sequence has no first element by advancing a fresh enumerator once.
 */
using System.Collections;

namespace PelveNex.Extensions
{
    public static class IsEmptyExtension
    {
        public static bool IsEmpty(this IEnumerable enumerable)
        {
            var enumerator = enumerable.GetEnumerator();
            return enumerator.MoveNext() == false;
        }
    }
}
