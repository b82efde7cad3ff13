/*
 * Converts a Visibility into a rotation angle in degrees: Visible gives 0.0, and Hidden or
 * Collapsed gives 180.0. The conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Controls
{
    [ValueConversion(typeof(Visibility), typeof(Double))]
    public class SiteVisibilityToRenderRotation : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                Visibility vl_visi = (Visibility)value;
                if (vl_visi == Visibility.Visible)
                {
                    return 0.0;
                }
                return 180.0;
            }
            catch { }
            // Reached only when value is not a Visibility, such as null, because the cast throws;
            // the result then matches the Visible case.
            return 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
