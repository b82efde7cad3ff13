using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Correction.Common.View
{
    /// <summary>
    /// Wraps the slider and the <see cref="ValueAdapterTextBox"/> of one value (its content) and
    /// says how the value is entered and shown: its range, its default, its unit, its format and
    /// its number of decimals. The text box inside reads them.
    /// </summary>
    public class ValueAdapterControl : ContentControl
    {
        public static readonly DependencyProperty ValueDefaultProperty = DependencyProperty.Register("ValueDefault", typeof(double), typeof(ValueAdapterControl), new FrameworkPropertyMetadata(0d));

        public static readonly DependencyProperty ValueMinProperty = DependencyProperty.Register("ValueMin", typeof(double), typeof(ValueAdapterControl), new FrameworkPropertyMetadata(double.MinValue));

        public static readonly DependencyProperty ValueMaxProperty = DependencyProperty.Register("ValueMax", typeof(double), typeof(ValueAdapterControl), new FrameworkPropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(ValueAdapterControl), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat", typeof(string), typeof(ValueAdapterControl), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Negative: the value is not rounded.
        /// </summary>
        public static readonly DependencyProperty DecimalPlaceProperty = DependencyProperty.Register("DecimalPlace", typeof(int), typeof(ValueAdapterControl), new FrameworkPropertyMetadata(-1));

        public double ValueDefault
        {
            get { return (double)GetValue(ValueDefaultProperty); }
            set { SetValue(ValueDefaultProperty, value); }
        }

        public double ValueMin
        {
            get { return (double)GetValue(ValueMinProperty); }
            set { SetValue(ValueMinProperty, value); }
        }

        public double ValueMax
        {
            get { return (double)GetValue(ValueMaxProperty); }
            set { SetValue(ValueMaxProperty, value); }
        }

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        /// <summary>
        /// A numeric format such as "N0"; empty shows the number as it is.
        /// </summary>
        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        public int DecimalPlace
        {
            get { return (int)GetValue(DecimalPlaceProperty); }
            set { SetValue(DecimalPlaceProperty, value); }
        }

        /// <summary>
        /// The text of a value: rounded to DecimalPlace, in StringFormat. The unit is not part of
        /// it, so the text converts back to the bound number.
        /// </summary>
        public string FormatValue(double value, CultureInfo culture)
        {
            return Round(value).ToString(string.IsNullOrEmpty(StringFormat) ? "G" : StringFormat, culture);
        }

        /// <summary>
        /// Reads an entry: the unit may follow the number, an empty entry is the default, and the
        /// number is kept within ValueMin and ValueMax and rounded to DecimalPlace. False when the
        /// entry is not a number.
        /// </summary>
        public bool TryParseValue(string text, CultureInfo culture, out double value)
        {
            string entry = (text ?? string.Empty).Trim();
            if (!string.IsNullOrEmpty(Unit) && entry.EndsWith(Unit, StringComparison.CurrentCultureIgnoreCase))
            {
                entry = entry.Substring(0, entry.Length - Unit.Length).TrimEnd();
            }

            if (entry.Length == 0)
            {
                value = ValueDefault;
                return true;
            }

            if (!double.TryParse(entry, NumberStyles.Float | NumberStyles.AllowThousands, culture, out value))
            {
                return false;
            }

            value = Round(Math.Max(ValueMin, Math.Min(ValueMax, value)));
            return true;
        }

        private double Round(double value)
        {
            return DecimalPlace < 0 ? value : Math.Round(value, Math.Min(DecimalPlace, 15), MidpointRounding.AwayFromZero);
        }
    }
}
