/*
 * A one-way binding converter that yields true when the bound value implements IDopInputItem and
 * false otherwise, including for null. ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Converters
{
    
    public class ItemToEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Interfaces.IDopInputItem item = value as Interfaces.IDopInputItem;
            if (item == null)
                return false;
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
