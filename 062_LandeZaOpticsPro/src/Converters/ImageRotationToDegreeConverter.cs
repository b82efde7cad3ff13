/*
 * Converts an ImageRotation value to its angle in degrees for WPF bindings, and back again.
 * Convert gives 0, 90, 180 or 270. ConvertBack rounds a double to a whole number and maps only
 * those four exact angles back, so every other angle gives Clockwise0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Converters
{
    [ValueConversion(typeof(ImageRotation), typeof(double))]
    public class ImageRotationToDegreeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 0;
            // Any other input, null included, falls through and yields 0 degrees.
            if (value is ImageRotation)
            {
                ImageRotation rotation = (ImageRotation)value;
                switch (rotation)
                {
                    case ImageRotation.Clockwise90: result = 90; break;
                    case ImageRotation.Clockwise180: result = 180; break;
                    case ImageRotation.Clockwise270: result = 270; break;
                    case ImageRotation.Clockwise0:
                    default: result = 0; break;
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageRotation result = ImageRotation.Clockwise0;
            if (value is double)
            {
                // ToInt16 rounds to the nearest whole number, so 89.6 becomes 90 and maps to
                // Clockwise90, while 450 falls to the default; values outside the Int16 range
                // throw OverflowException.
                int intValue = System.Convert.ToInt16((double)value);
                switch (intValue)
                {
                    case 90: result = ImageRotation.Clockwise90; break;
                    case 180: result = ImageRotation.Clockwise180; break;
                    case 270: result = ImageRotation.Clockwise270; break;
                    case 0:
                    default: result = ImageRotation.Clockwise0; break;
                }
            }
            return result;
        }
    }
}
