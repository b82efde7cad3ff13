/*
 * Reduces an EXIF flash value from a WPF binding to one of three icons: flash off, flash on or
 * flash auto. The bound value is turned into a string, parsed into ExifFlashMode, and looked up in
 * a static table that groups many flash codes under each of the three shared, lazily loaded
 * bitmaps. A value outside the table, or a null source, leaves the target unchanged.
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
    public class FlashModeToIconConverter : IValueConverter
    {
        #region images

        /// <summary>
        /// The three images are static and are created on first use. All converter instances, and
        /// all table entries that point at the same icon, therefore share one BitmapImage.
        /// </summary>
        private static readonly Lazy<ImageSource> FlashOff =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/flash-off.png"))
                );

        private static readonly Lazy<ImageSource> FlashOn =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/flash-on.png"))
                );

        private static readonly Lazy<ImageSource> FlashAuto =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/flash-auto.png"))
                );

        /// <summary>
        /// This is a dictionary to convert all known flash mode values to the only three icons we currently support.
        /// In theory, there shouldn't be unknown values... but then again, exif data has been know to lie. Better to be sure to setup
        /// something, I guess.
        /// </summary>
        private static readonly Dictionary<ExifFlashMode, Lazy<ImageSource>> FlashModeIconDictionary = new Dictionary
            <ExifFlashMode, Lazy<ImageSource>>()
            {
                {ExifFlashMode.ExifFlashMode0, FlashOff},
                {ExifFlashMode.ExifFlashMode01, FlashOn},
                {ExifFlashMode.ExifFlashMode07, FlashOn},
                {ExifFlashMode.ExifFlashMode41, FlashOn},
                {ExifFlashMode.ExifFlashMode47, FlashOn},
                {ExifFlashMode.ExifFlashMode05, FlashOn},
                {ExifFlashMode.ExifFlashMode45, FlashOn},
                {ExifFlashMode.ExifFlashMode20, FlashOff},
                {ExifFlashMode.ExifFlashMode19, FlashAuto},
                {ExifFlashMode.ExifFlashMode59, FlashAuto},
                {ExifFlashMode.ExifFlashMode18, FlashAuto},
                {ExifFlashMode.ExifFlashMode58, FlashAuto},
                {ExifFlashMode.ExifFlashMode10, FlashOff},
                {ExifFlashMode.ExifFlashMode09, FlashOn},
                {ExifFlashMode.ExifFlashMode08, FlashOn},
                {ExifFlashMode.ExifFlashMode0F, FlashOn},
                {ExifFlashMode.ExifFlashMode0D, FlashOn},
                {ExifFlashMode.ExifFlashMode49, FlashOn},
                {ExifFlashMode.ExifFlashMode4D, FlashOn},
                {ExifFlashMode.ExifFlashMode1F, FlashAuto},
                {ExifFlashMode.ExifFlashMode5F, FlashAuto},
                {ExifFlashMode.ExifFlashMode1D, FlashAuto},
                {ExifFlashMode.ExifFlashMode5D, FlashAuto},
                {ExifFlashMode.ExifFlashMode30, FlashOff}
            };


        #endregion
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source returns Binding.DoNothing, so the target keeps its previous icon.
            if (value == null)
                return Binding.DoNothing;

            ExifFlashMode mode;
            // The result of TryParse is not checked. An unparseable string leaves mode at the
            // enum's zero value, and a number that parses but is not a key in the table falls
            // through to Binding.DoNothing.
            Enum.TryParse(value.ToString(), out mode);
            Lazy<ImageSource> theImage;
            // Many keys share one Lazy, so once any key has loaded its icon, looking up another
            // key that maps to the same icon loads nothing new.
            if (!FlashModeIconDictionary.TryGetValue(mode, out theImage))
                return Binding.DoNothing;

            return (theImage != null)
                       ? theImage.Value
                       : null;
        }

        /// <summary>
        /// Conversion works one way only; writing a value back from the target throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
