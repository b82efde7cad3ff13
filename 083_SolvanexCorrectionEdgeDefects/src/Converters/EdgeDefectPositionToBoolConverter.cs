/*
 * Binds an enum value to a checked state by comparing it with the converter parameter, and turns a
 * checked state back into that parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Solvanex.Correction.EdgeDefects.Converters
{
    public class EdgeDefectPositionToBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // On false, Binding.DoNothing leaves the source unchanged rather than writing a value.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }

        #endregion
    }      
}
