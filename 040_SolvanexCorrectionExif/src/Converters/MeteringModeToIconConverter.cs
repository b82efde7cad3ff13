/*
 * Maps an EXIF metering mode from a WPF binding to its icon image. The bound value is turned into
 * a string, parsed into ExifMeteringMode, and looked up in a static table of lazily loaded, shared
 * bitmaps. NotDefined maps to no image, and a value missing from the table leaves the target
 * untouched. Pattern and Other share the multi-segment icon.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.Exif.Converters
{
    public class MeteringModeToIconConverter : IValueConverter
    {
        #region images

        /// <summary>
        /// Each image is built on its first Value read and then reused by every converter instance.
        /// </summary>
        private static readonly Lazy<ImageSource> MeteringModeAverage =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/metering-average.png"))
                );
        private static readonly Lazy<ImageSource> MeteringModeCenter =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/metering-center.png"))
                );
        private static readonly Lazy<ImageSource> MeteringModeSpot =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/metering-spot.png"))
                );
        private static readonly Lazy<ImageSource> MeteringModeMultiSpot =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/metering-multispot.png"))
                );
        private static readonly Lazy<ImageSource> MeteringModeMultiSegment =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/metering-multisegment.png"))
                );
        private static readonly Lazy<ImageSource> MeteringModeMultiPartial =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/metering-partial.png"))
                );


        /// <summary>
        /// Pattern and Other point at the same Lazy, so whichever of them is shown first loads the
        /// multi-segment bitmap for both. The null entry for NotDefined makes Convert return null
        /// and clear the target.
        /// </summary>
        private static readonly Dictionary<ExifMeteringMode, Lazy<ImageSource>> MeteringModeIconDictionary = new Dictionary<ExifMeteringMode, Lazy<ImageSource>>()
        {
            {ExifMeteringMode.NotDefined, null},
            {ExifMeteringMode.Average, MeteringModeAverage},
            {ExifMeteringMode.CenterWeightedAverage, MeteringModeCenter},
            {ExifMeteringMode.Spot, MeteringModeSpot},
            {ExifMeteringMode.MultiSpot, MeteringModeMultiSpot},
            {ExifMeteringMode.Pattern, MeteringModeMultiSegment},
            {ExifMeteringMode.Partial, MeteringModeMultiPartial},
            {ExifMeteringMode.Other, MeteringModeMultiSegment}, // best guess...
        };


        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source returns Binding.DoNothing, which leaves the current image in place.
            if (value == null)
                return Binding.DoNothing;

            ExifMeteringMode mode;
            // The result of TryParse is not checked. An unparseable string leaves mode at the
            // enum's zero value, and a numeric string that is not one of the table's keys falls
            // through to Binding.DoNothing below.
            Enum.TryParse(value.ToString(), out mode);
            Lazy<ImageSource> theImage;
            if (!MeteringModeIconDictionary.TryGetValue(mode, out theImage))
                return Binding.DoNothing;

            // Only the NotDefined entry in this table is null, and for it the converter returns
            // null rather than DoNothing.
            return (theImage != null)
                       ? theImage.Value
                       : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writing a value back is not supported; a two-way binding that pushes a value back
            // through this converter throws.
            throw new NotSupportedException();
        }
    }
}
