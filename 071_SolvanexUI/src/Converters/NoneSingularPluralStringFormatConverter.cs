/*
 * Formats a count with one of three format strings set on the converter: one for zero, one for
 * exactly one, one for any other number.
 */
using System.Windows.Data;
using System;
using System.Globalization;

namespace Solvanex.UI.Converters
{
    public class NoneSingularPluralStringFormatConverter : IValueConverter
    {
        /// <summary>
        /// Each format receives the count as argument {0}, for example "{0} items" with 3 gives "3
        /// items".
        /// </summary>
        public string NoneStringFormat { get; set; }
        public string SingularStringFormat { get; set; }
        public string PluralStringFormat { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // A null count leaves the target unchanged.
                return Binding.DoNothing;
            }

            var number = (int)value;

            switch (number)
            {
                case 0:
                    return string.Format(this.NoneStringFormat, number);
                case 1:
                    return string.Format(this.SingularStringFormat, number);
                // Negative numbers also use the plural format.
                default:
                    return string.Format(this.PluralStringFormat, number);
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
