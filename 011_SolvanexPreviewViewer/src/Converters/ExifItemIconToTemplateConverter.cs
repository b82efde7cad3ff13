using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Solvanex.Preview.Viewer.Converters
{
    /// <summary>
    /// Maps an icon name to the data template of the same key in the EXIF template dictionary.
    /// </summary>
    public class ExifItemIconToTemplateConverter : IValueConverter
    {
        /// <summary>
        /// Loaded once and shared by every instance.
        /// </summary>
        private static readonly ResourceDictionary TemplateDictionary = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/Dop.Preview.Viewer;component/Layers/Exif/ExifItemTemplates.xaml", UriKind.Absolute) 
        };

        public object Convert(object values, Type targetType, object parameter, CultureInfo culture)
        {
            string value = values as string;

            if (!string.IsNullOrEmpty(value))
            {
                // return the data template that corresponds to the icon name given by the model.
                // the icon name is the key in the style dictionary
                return TemplateDictionary[value];
            }
            else
            {
                // Binding.DoNothing keeps the target's current value instead of clearing it.
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
