using System;

namespace PelveNex.LocalizationHelpers
{
    /// <summary>
    /// Custom formatter to convert attribute description to plugin resource.
    /// </summary>
    public class LocalizedEnumFormatter : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// Converts an enum to string for the correct plugin.
        /// </summary>
        /// <param name="format">Format to convert.</param>
        /// <param name="arg">Argument to convert.</param>
        /// <param name="formatProvider">Format provider.</param>
        /// <returns>The last parameter.</returns>
        public string Format(string format, Object arg, IFormatProvider formatProvider)
        {
            if (arg is Enum)
            {
                return LocalizedEnumConverter.GetEnumDescription((Enum)arg, ", ");
            }
            // A non-enum argument is rendered with its usual formatting.
            if (arg is IFormattable)
            {
                return ((IFormattable)arg).ToString(format, null);
            }
            return arg != null ? arg.ToString() : string.Empty;
        }

        /// <summary>
        /// Returns custom formater.
        /// </summary>
        /// <param name="formatType">Format type.</param>
        /// <returns>Returns itself when you ask a custom formatter.</returns>
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }
            // Returning null for other format types lets the framework use default formatting for
            // them.
            return null;
        }
    }
}
