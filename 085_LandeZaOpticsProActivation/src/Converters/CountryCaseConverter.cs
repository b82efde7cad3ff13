/*
 * Formats a country name for display by title-casing it with invariant culture rules and then
 * lowercasing a fixed set of connecting words.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Activation.Converters
{
    public class CountryCaseConverter : IValueConverter
    {
        private readonly string[] excludedWords = new[] { "Of", "The", "And ", "Part" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var source = (string)value;
            if (string.IsNullOrEmpty(source))
            {
                return null;
            }

            // Example: "UNITED STATES OF AMERICA" is lowercased, then title-cased to "United
            // States Of America", and the loop below turns it into "United States of America".
            var result = new StringBuilder(CultureInfo.InvariantCulture.TextInfo.ToTitleCase(source.ToLowerInvariant()));
            foreach (var excludedWord in excludedWords)
            {
                result.Replace(excludedWord, excludedWord.ToLower());
            }

            return result.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
