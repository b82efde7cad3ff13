namespace LandeZa.OpticsPro.DopCommon.Extensions
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The LandeZa.OpticsPro.DopCommon.Extensions helpers this assembly calls; internal, so that
    /// they give way to the shared ones once a part below this one holds them.
    /// </summary>
    internal static class DopCommonExtensions
    {
        /// <summary>
        /// The date and the time in the current culture's full pattern (long date, long time).
        /// </summary>
        internal static string ToFullDateTimeString(this DateTime date)
        {
            return date.ToString("F", CultureInfo.CurrentCulture);
        }
    }
}
