/*
 * Formats a bound date with the ToFullDateTimeString extension and returns an empty string for
 * null or for any value that is not a DateTime.
 */
#region Usings

using System;
using System.Globalization;
using System.Windows.Data;
using LandeZa.OpticsPro.DopCommon.Extensions;

#endregion

namespace Solvanex.Correction.Exif.Converters
{
    #region Usings

    #endregion

    public class ShotDateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value is DateTime?) == false)
            {
                return string.Empty;
            }

            // The type check above already rejects null, so .Value cannot throw here.
            return ((DateTime?)value).Value.ToFullDateTimeString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
