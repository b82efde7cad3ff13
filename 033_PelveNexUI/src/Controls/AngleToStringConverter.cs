using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelveNex.UI.Controls
{
    /// <summary>
    /// This class contains a convert for angle and string
    /// </summary>
    public class AngleToStringConverter : IValueConverter
    {
        /// <summary>
        /// Constructor of AngleToStringConverter
        /// Generates the numeric representation of the angle maximum digit after decimal point
        /// </summary>
        /// <param name="i_iPrecision">the number of digit after the decimal point</param>
        public AngleToStringConverter(int i_iPrecision)
        {
            // A negative precision is clamped to 0, so the angle is shown as a whole number.
            m_iPrecision = (i_iPrecision >= 0) ? i_iPrecision : 0;
            // With a precision of 1, 12.34 is shown as "12.3°".
            m_strFormat = string.Format("{{0:F{0}}}°", m_iPrecision);
        }

        /// <summary>
        /// See IValueConverter.Convert ! don't care of the parameters ( exception if object is not as expected ) 
        /// </summary>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Throws if the bound value is not a boxed double.
            double angle = (double)value;
            return String.Format(m_strFormat, angle);
        }

        /// <summary>
        /// See IValueConverter.ConvertBack  ! don't care of the parameters ( exception if object is not as expected ) 
        /// </summary>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            string strValue = (string)value;

            if (string.IsNullOrEmpty(strValue))
            {
                // Empty text converts back to 0 rather than failing.
                return (double)0;
            }

            int iIndex = strValue.IndexOf("°");
            if (iIndex != -1)
            {
                // Everything from the degree sign on is dropped, so "12.3 °" parses as 12.3.
                strValue = strValue.Substring(0, iIndex).Trim();
            }

            // Uses the current culture, and throws on text that is not a number.
            return double.Parse(strValue);
        }

        /// <summary>
        /// the number of digit after the decimal point
        /// </summary>
        protected int m_iPrecision;

        /// <summary>
        /// format used to display the angle
        /// </summary>
        protected string m_strFormat;
    }
}
