namespace LandeZa.OpticsPro.DopCommon.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using PelveNex.Helpers;

    /// <summary>
    /// The LandeZa.OpticsPro.DopCommon.Extensions helpers the parts call (analytics, the catalogue,
    /// the EXIF palette, the external selections).
    /// </summary>
    public static class DopCommonExtensions
    {
        /// <summary>
        /// Copies every pair of <paramref name="source"/> into <paramref name="target"/>; a key
        /// already there takes the new value.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> source)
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
        public static int Count(this IEnumerable source)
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
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }

        /// <summary>
        /// The text without its accents, so "Été" gives "Ete".
        /// </summary>
        public static string RemoveDiacritics(this string text)
        {
            return StringHelper.RemoveDiacritics(text);
        }

        /// <summary>
        /// The day of <paramref name="date"/> (a local time) told from today: "Today", "Yesterday",
        /// else the short date of the current culture.
        /// </summary>
        public static string ToRelativeString(this DateTime date)
        {
            var days = (DateTime.Now.Date - date.Date).Days;
            if (days == 0)
            {
                return "Today";
            }

            if (days == 1)
            {
                return "Yesterday";
            }

            return date.ToString("d", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The short time of <paramref name="date"/> in the current culture, e.g. "14:05".
        /// </summary>
        public static string ToTimeString(this DateTime date)
        {
            return date.ToString("t", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The long date of <paramref name="date"/> in the current culture, e.g. "Sunday, 13 December 2026".
        /// </summary>
        public static string ToFullDateString(this DateTime date)
        {
            return date.ToString("D", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The date and the time in the current culture's full pattern (long date, long time).
        /// </summary>
        public static string ToFullDateTimeString(this DateTime date)
        {
            return date.ToString("F", CultureInfo.CurrentCulture);
        }
    }
}
