using System.Collections.Generic;
using System.Linq;

namespace LandeZa.OpticsPro.DopCommon.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True for a null sequence or one without elements; callers (export tasks, progressions,
        /// upload sessions) reject both alike.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return (source == null) || !source.Any();
        }
    }
}
