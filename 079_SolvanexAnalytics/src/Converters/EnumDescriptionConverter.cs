namespace Solvanex.Analytics.Converters
{
    using System;

    using Solvanex.Analytics.Interfaces;

    using LandeZa.OpticsPro.DopCommon.Extensions;

    /// <summary>
    /// Converts an enum value to its corresponding description.
    /// </summary>
    public class EnumDescriptionConverter : IAnalyticsValueConverter
    {
        /// <summary>
        /// Convert a value to another.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The converted value.</returns>
        public object Convert(object value, object parameter = null)
        {
            // Delegates to the static method so it can also be used without an instance. The
            // parameter is ignored.
            return ConvertValue(value, parameter);
        }

        /// <summary>
        /// Converts the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The converted value.</returns>
        public static object ConvertValue(object value, object parameter = null)
        {
            // Null and non-enum values fail this test and are returned unchanged.
            if (!(value is Enum))
            {
                return value;
            }

            return (value as Enum).GetDescription();
        }
    }
}
