/*
 * Maps the three-state ShouldProcess enum onto a nullable bool, Yes to true, No to false and Maybe
 * to null, and back.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.UI.Converters
{
    [ValueConversion(typeof(ShouldProcess), typeof(bool?))]
    public class ShouldProcessToNullableBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((ShouldProcess)value)
            {
                case ShouldProcess.Yes:
                    return true;
                case ShouldProcess.No:
                    return false;
                case ShouldProcess.Maybe:
                    return null;
            }

            // Any other enum value leaves the target unchanged.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var nullableBoolean = (bool?)value;
            // Back-conversion reverses the mapping; a null value, such as an indeterminate state,
            // becomes Maybe.
            return nullableBoolean.HasValue ? nullableBoolean.Value ? ShouldProcess.Yes : ShouldProcess.No : ShouldProcess.Maybe;
        }
    }
}
