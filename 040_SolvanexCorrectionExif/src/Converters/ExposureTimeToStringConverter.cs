#region Usings

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace Solvanex.Correction.Exif.Converters
{
    /// <summary>
    /// The shutter speed of the full-screen viewer's EXIF bar (011 names this converter beside the
    /// aperture and ISO ones): below one second as a fraction, e.g. 0.004 gives "1/250 s", from one
    /// second on in seconds, e.g. 2.5 gives "2.5 s"; a missing or zero time is a dash.
    /// </summary>
    public class ExposureTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var exposureTime = (double?)value;
            if (!exposureTime.HasValue || exposureTime.Value <= 0)
            {
                return "―";
            }

            if (exposureTime.Value < 1)
            {
                return string.Format("1/{0:0} s", 1 / exposureTime.Value);
            }

            return string.Format("{0:0.#} s", exposureTime.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
