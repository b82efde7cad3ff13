/*
 * Turns a bound value into true when it is non-null and false when it is null; ConvertBack throws,
 * so only one-way bindings can use it.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PelveNex.UI
{
    public class ConvertComboItemValueToBool : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (null != value) ? true : false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
