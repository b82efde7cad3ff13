/*
 * Shows a double multiplied by a fixed factor as text and, on the way back, parses the text and
 * divides by the same factor. The factor is set once in the constructor, and the binding parameter
 * selects the number of decimals.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PelveNex.UI
{
    public class SimpleMulStringConverter : IValueConverter
    {
        protected double m_dMul;

        public SimpleMulStringConverter(double i_dMul)
        {
            m_dMul = i_dMul;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double dVal = (double)value;
                short iPrecision = 0;
                if (parameter != null)
                {
                    try
                    {
                        // Only a boxed short works here; an int such as 2 fails the unboxing cast,
                        // and the precision stays at 0 decimals.
                        iPrecision = (short)parameter;
                    }
                    catch (InvalidCastException)
                    {
                    }
                }

                // For 0.25 with a factor of 100 and a parameter of 1, the format becomes {0:F1}
                // and the result is 25.0.
                string sFormat = string.Format("{{0:F{0}}}", iPrecision);
                return string.Format(sFormat, dVal * m_dMul);
            }
            catch (InvalidCastException)
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            string sText = (string)value;
            sText = sText.Trim();

            double dF = 0.0f;
            try
            {
                dF = double.Parse(sText);
            }
            catch (FormatException)
            {
                throw;
            }

            // Reverses Convert: the text 25.0 with a factor of 100 gives 0.25.
            return dF / m_dMul;
        }
    }
}
