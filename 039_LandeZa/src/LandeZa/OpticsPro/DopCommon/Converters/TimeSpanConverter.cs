/*
 * Formats a TimeSpan as space-separated hour, minute and second parts, using format strings from
 * resources. It serves as a one-way binding converter; ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using LandeZa.OpticsPro.DopCommon.Properties;

namespace LandeZa.OpticsPro.DopCommon.Converters
{
    public class TimeSpanConverter : IValueConverter
    {
        public static string ToString(TimeSpan timeSpan)
        {
            IList<string> texts = new List<string>();

            // Hours come from TotalHours rounded down, so days fold into the hour count. 26h 5m
            // gives hours 26, not 2.
            double hours = Math.Floor(timeSpan.TotalHours);
            if (hours > 0)
            {
                texts.Add(String.Format(Resources.TimeSpan_Hour, hours));
            }
            if (timeSpan.Minutes > 0)
            {
                texts.Add(String.Format(Resources.TimeSpan_Minute, timeSpan.Minutes));
            }
            // Zero seconds are shown only when the whole span is under one second, so a zero span
            // still yields a seconds part. 90 minutes gives only the hour and minute parts.
            // Math.Max turns negative seconds from a negative span into 0.
            if (timeSpan.Seconds > 0 || timeSpan.TotalSeconds < 1)
            {
                texts.Add(String.Format(Resources.TimeSpan_Second, Math.Max(timeSpan.Seconds, 0)));
            }

            return String.Join(" ", texts.ToArray());
        }

        /// <summary>
        /// value must be a TimeSpan; the cast throws for anything else.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToString((TimeSpan)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
