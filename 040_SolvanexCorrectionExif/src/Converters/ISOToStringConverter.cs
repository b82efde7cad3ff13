/*
 * Formats a nullable ISO value as display text for one-way bindings, shortening large values to
 * thousands with a resource suffix.
 */
using Solvanex.Correction.Exif.Properties;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Solvanex.Correction.Exif.Converters
{
  public class ISOToStringConverter : IValueConverter
  {
    public string Prefix { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var isoValue = (int?)value;
      if (isoValue.HasValue && isoValue > 0)
      {
        if (isoValue < 10000)
        {
          return string.Format("{0}{1}", Prefix, isoValue);
        }
        else
        {
          // Integer division truncates, so 12800 becomes 12 followed by the IsoFormatK suffix.
          return string.Format("{0}{1}{2}", Prefix, isoValue / 1000, Resources.IsoFormatK);
        }
      }
      else
      {
        // Null, zero and negative values all show a dash.
        return "―";
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
