namespace LandeZa.OpticsPro.DopCommon.Extensions
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The LandeZa.OpticsPro.DopCommon.Extensions helpers this assembly calls (as 061 holds its
    /// own); internal, so that they give way to the shared ones once a part below this one holds
    /// them.
    /// </summary>
    internal static class DopCommonExtensions
    {
        /// <summary>
        /// The long date of <paramref name="date"/> in the current culture, e.g. "Sunday, 13 December 2026".
        /// </summary>
        internal static string ToFullDateString(this DateTime date)
        {
            return date.ToString("D", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The day of <paramref name="date"/> (a local time) told from today: "Today", "Yesterday",
        /// else the short date of the current culture.
        /// </summary>
        internal static string ToRelativeString(this DateTime date)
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
        internal static string ToTimeString(this DateTime date)
        {
            return date.ToString("t", CultureInfo.CurrentCulture);
        }
    }
}
