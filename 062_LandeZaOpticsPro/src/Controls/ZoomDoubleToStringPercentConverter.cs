/*
 * Turns a zoom factor into percent text for WPF bindings and parses such text back into a factor.
 * Convert multiplies by 100 and rounds to a whole number, while negative factors become the
 * localized Fit text, or empty text when a converter parameter is given. ConvertBack removes the
 * shared " %" suffix, parses the number and divides it by 100. Because both directions use the
 * same suffix constant, text written by Convert can be read by ConvertBack.
 */
namespace LandeZa.OpticsPro.Controls
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using LandeZa.OpticsPro.Properties;

    /// <summary>
    /// Converter from Zoom double (between 0 and 1) to string "•• %"
    /// </summary>
    public class ZoomDoubleToStringPercentConverter : IValueConverter
    {
        private const string PercentTerm = " %";
        /// <summary>
        /// Read once, when the type is first used; it is shown for negative zoom values only when
        /// no parameter is passed.
        /// </summary>
        private static readonly string StringFit = Resources.Fit;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            try
            {
                // Unboxing only accepts a boxed double, so even a boxed int throws here and ends
                // as empty text.
                var val = (double)value;
                if (val < 0)
                {
                    if (parameter == null)
                    {
                        return StringFit;
                    }

                    return string.Empty;
                }
                
                // String format "•• %"
                string convertedValue = string.Format("{0:F0}" + PercentTerm, val * 100.0);
                return convertedValue;
            }
            catch (InvalidCastException)
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return double.NaN;
            }

            try
            {
                var strValue = (string)value;
                // Text before the suffix is kept; without the suffix the whole trimmed text is
                // parsed, so "150 %" and "150" both give 1.5.
                int pos = strValue.IndexOf(PercentTerm);
                string strValueWithoutPercentTerm = pos != -1 ? strValue.Substring(0, pos).Trim() : strValue.Trim();
                double convertedValue = double.Parse(strValueWithoutPercentTerm) / 100.0;
                return convertedValue;
            }
            catch (InvalidCastException)
            {
                return double.NaN;
            }
            catch (FormatException)
            {
                // Text that is not a number gives 0, while null or non-string input gives NaN.
                return 0d;
            }
        }
    }
}
