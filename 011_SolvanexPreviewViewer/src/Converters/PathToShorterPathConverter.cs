namespace Solvanex.Preview.Viewer.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Shortens long paths by keeping both ends around the ellipsis.
    /// </summary>
    public class PathToShorterPathConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets the ellipsis.
        /// </summary>
        /// <value>
        /// The ellipsis.
        /// </value>
        public string Ellipsis { get; set; }

        /// <summary>
        /// Gets or sets the max length.
        /// </summary>
        /// <value>
        /// The max length.
        /// </value>
        public int MaxLength { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = value as string;

            if (!string.IsNullOrEmpty(path))
            {
                // return the path as-is if it is shorter than MaxLength
                if (path.Length <= MaxLength)
                {
                    return path;
                }
                else
                    return CompactPath(path, Ellipsis, MaxLength);
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }


        private string CompactPath(string path, string ellipsis, int maxLength)
        {
            if (string.IsNullOrEmpty(path) || path.Length <= maxLength)
            {
                return path;
            }

            // Example: maxLength 11 and a 3-character ellipsis leave 8, so 4 characters are kept
            // from each end. An odd remainder drops one character.
            int subLength = maxLength - ellipsis.Length;

            // Ellipsis must be set, and MaxLength must be at least its length, or the length here
            // is negative and Substring throws.
            string begin = path.Substring(0, (subLength / 2));
            string end = path.Substring(path.Length - (subLength / 2));

            return begin + ellipsis + end;
        }
    }
}
