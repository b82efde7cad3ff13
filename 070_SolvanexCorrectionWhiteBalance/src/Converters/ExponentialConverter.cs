/*
 * Maps a linear slider position between Minimum and Maximum onto a logarithmic value scale and
 * back, so equal slider steps multiply the value by equal ratios.
 */
namespace Solvanex.Correction.WhiteBalance.Converters
{
    using System;
    using System.Windows.Data;
    using Solvanex.UI.Converters;

    public class ExponentialConverter : ISliderValueConverter, IValueConverter
    {
        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Equal bounds would divide by zero, so 0.0 is returned instead.
            if (this.Maximum == this.Minimum)
            {
                return 0.0d;
            }

            // Fraction of the range: with Minimum 2000 and Maximum 20000, a value of 11000 gives
            // 0.5.
            double x = (System.Convert.ToDouble(value) - this.Minimum) / (this.Maximum - this.Minimum);

            // Equals Minimum times (Maximum / Minimum) to the power x; x = 0.5 above gives 2000 *
            // sqrt(10), about 6325.
            return Math.Pow(10.0, x * (Math.Log10(this.Maximum) - Math.Log10(this.Minimum)) + Math.Log10(this.Minimum));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (this.Maximum == this.Minimum)
            {
                return 0.0d;
            }

            // Inverts Convert: 6325 maps back to a fraction of about 0.5, then to 11000.
            double x = (Math.Log10(System.Convert.ToDouble(value)) - Math.Log10(this.Minimum)) / (Math.Log10(this.Maximum) - Math.Log10(this.Minimum));

            return x * (this.Maximum - this.Minimum) + this.Minimum;
        }
    }
}
