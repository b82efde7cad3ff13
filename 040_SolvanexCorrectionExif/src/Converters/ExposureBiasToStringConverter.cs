/*
 * Formats a nullable exposure bias as EV text, with a dash for null. All text is built from the
 * absolute value and split into a whole part and a remainder taken from Fraction.ToFraction; the
 * sign is prefixed at the end. When the remainder's text is longer than three characters, the
 * value is shown as a decimal rounded to two places instead.
 */
#region Usings

using System;
using System.Globalization;
using System.Windows.Data;
using PelveNex.Helpers;

#endregion

namespace Solvanex.Correction.Exif.Converters
{
    #region Usings

    #endregion

    public class ExposureBiasToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var exposureBias = (double?)value;

            if (exposureBias.HasValue)
            {
                var ev = exposureBias.Value;
                var valuePositive = Math.Abs(ev);
                var integerValue = Math.Truncate(valuePositive);
                // decimalValue is only used to decide whether a value with a non-zero whole part
                // also gets its fraction appended.
                var decimalValue = valuePositive - integerValue;

                var decimalString = Fraction.ToFraction(valuePositive);
                // Takes the whole part out of the fraction value so only the remainder is printed
                // as a fraction; the whole part is printed separately.
                decimalString = decimalString - integerValue;
                string result;

                if (decimalString.ToString().Length > 3)
                {
                    // This path uses invariant culture, so the decimal point is always a period.
                    // The other paths format integerValue with the current culture.
                    result = Math.Round(valuePositive, 2).ToString(CultureInfo.InvariantCulture) + " EV";
                }
                else
                {
                    if (ev.Equals(0))
                    {
                        result = "0 EV";
                    }
                    else
                    {
                        if (integerValue.Equals(0))
                        {
                            result = decimalString + " EV";
                        }
                        else
                        {
                            result = integerValue + " EV";
                            if (!decimalValue.Equals(0))
                            {
                                result += " " + decimalString;
                            }
                        }
                    }
                }

                // The sign is added last because every branch above works on the absolute value.
                // Zero, including negative zero, gets no sign and stays "0 EV".
                if (ev > 0)
                {
                    result = string.Format("+{0}", result);
                }
                else if (ev < 0)
                {
                    result = string.Format("-{0}", result);
                }

                return result;
            }

            return "―";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
