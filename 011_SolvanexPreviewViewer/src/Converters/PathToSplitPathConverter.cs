namespace Solvanex.Preview.Viewer.Converters
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Data;

    /// <summary>
    /// Puts the directory and the file name on separate lines when the file name is longer than
    /// MaxLength.
    /// </summary>
    public class PathToSplitPathConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets the max length of the file name in the header (no directory).  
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
                // Extract the filename
                var file = Path.GetFileName(path);

                // Only the file name's length is compared; the directory length does not matter.
                // With MaxLength 0 (the default), any non-empty file name is split.
                if (file.Length > MaxLength)
                {
                    // Extract the directory and add a trailing separator if not present
                    var directory = Path.GetDirectoryName(path);
                    // GetDirectoryName returns null for a root path, which then formats as an
                    // empty first line.
                    if (directory != null && !directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        directory += Path.DirectorySeparatorChar;
                    }
                    // return split path
                    return string.Format("{0}\n{1}", directory, file);
                }
                else
                {
                    // Return the path as-is
                    return path;
                }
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
    }
}
