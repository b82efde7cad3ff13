using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using IntfResources = LandeZa.OpticsPro.Interfaces.Properties.Resources;

namespace Solvanex.Processing.UI.Converters
{
    /// <summary>
    /// This class implements the IValueConverter interface to convert
    /// enum ImageSizeUnit to strings
    /// </summary>
    [ValueConversion(typeof(ImageSizeUnit), typeof(string))]
    public class ImageSizeUnitToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts a ImageSizeUnit value to a string.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string unit = string.Empty;
            // Null yields an empty string with no leading space. It is the only result without
            // one.
            if (value == null)
            {
                return unit;
            }
            // Any non-null value that cannot be unboxed to ImageSizeUnit throws here. The
            // converter does not catch it.
            switch (((ImageSizeUnit)value))
            {
                case ImageSizeUnit.Pixels:
                    unit = IntfResources.LandeZa_OpticsPro_Interfaces_OutputSettings_ImageSizeUnit_Pixels;
                    break;
                case ImageSizeUnit.Centimeters:
                    unit = IntfResources.LandeZa_OpticsPro_Interfaces_OutputSettings_ImageSizeUnit_Centimeters;
                    break;
                case ImageSizeUnit.Inches:
                    unit = IntfResources.LandeZa_OpticsPro_Interfaces_OutputSettings_ImageSizeUnit_Inches;
                    break;
                // An unlisted enum value leaves the unit empty, so the result is a single space.
                default:
                    break;
            }
            // Every non-null input gets a space before the localized label.
            return " " + unit;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way, so a binding that writes back throws.
            throw new NotSupportedException();
        }
    }
}
