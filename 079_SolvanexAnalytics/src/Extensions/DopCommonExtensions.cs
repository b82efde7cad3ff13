namespace LandeZa.OpticsPro.DopCommon.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// The LandeZa.OpticsPro.DopCommon.Extensions helpers this assembly calls; internal, so that
    /// they give way to the shared ones once a part below this one holds them.
    /// </summary>
    internal static class DopCommonExtensions
    {
        /// <summary>
        /// Copies every pair of <paramref name="source"/> into <paramref name="target"/>; a key
        /// already there takes the new value.
        /// </summary>
        internal static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> source)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            foreach (var pair in source)
            {
                target[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Counts the elements of a non-generic sequence by enumerating it.
        /// </summary>
        internal static int Count(this IEnumerable source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var count = 0;
            var enumerator = source.GetEnumerator();
            while (enumerator.MoveNext())
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// The text of the value's <see cref="DescriptionAttribute"/>, else the value's name.
        /// </summary>
        internal static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
