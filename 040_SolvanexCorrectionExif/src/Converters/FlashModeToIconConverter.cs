using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.Exif.Converters
{
    /// <summary>
    /// Collapses the many recorded flash values into three icons: off, on and auto.
    /// </summary>
    public class FlashModeToIconConverter : IValueConverter
    {
        #region images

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
                {ExifFlashMode.Off, FlashOff},
                {ExifFlashMode.On, FlashOn},
                {ExifFlashMode.OnReturn, FlashOn},
                {ExifFlashMode.OnRedEye, FlashOn},
                {ExifFlashMode.OnReturnRedEye, FlashOn},
                {ExifFlashMode.OnReturnNoDetection, FlashOn},
                {ExifFlashMode.OnReturnRedEyeNoDetection, FlashOn},
                {ExifFlashMode.OffBecauseNoFlashFunction, FlashOff},
                {ExifFlashMode.Auto, FlashAuto},
                {ExifFlashMode.AutoRedEye, FlashAuto},
                {ExifFlashMode.AutoNoDetection, FlashAuto},
                {ExifFlashMode.AutoRedEyeNoDetection, FlashAuto},
                {ExifFlashMode.OffBecauseNoFunctionNormally, FlashOff},
                {ExifFlashMode.ForcedOn, FlashOn},
                {ExifFlashMode.ForcedOnNoDetection, FlashOn},
                {ExifFlashMode.ForcedOnReturn, FlashOn},
                {ExifFlashMode.ForcedOnReturnNoDetection, FlashOn},
                {ExifFlashMode.ForcedOnRedEye, FlashOn},
                {ExifFlashMode.ForcedOnRedEyeNoDetection, FlashOn},
                {ExifFlashMode.AutoReturn, FlashAuto},
                {ExifFlashMode.AutoRedEyeReturn, FlashAuto},
                {ExifFlashMode.AutoReturnNoDetection, FlashAuto},
                {ExifFlashMode.AutoRedEyeReturnNoDetection, FlashAuto},
                {ExifFlashMode.OnNoFunction, FlashOff}
            };


        #endregion
        
        /// <summary>
        /// A null value leaves the target untouched instead of clearing it.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            ExifFlashMode mode;
            // The result of TryParse is ignored, so an unparseable value leaves mode at the enum's
            // default and is looked up as that value.
            Enum.TryParse(value.ToString(), out mode);
            Lazy<ImageSource> theImage;
            // A mode missing from the table keeps the current icon rather than blanking it.
            if (!FlashModeIconDictionary.TryGetValue(mode, out theImage))
                return Binding.DoNothing;

            // Every entry in the flash table is non-null, so the null branch is only reached if a
            // null entry is added.
            return (theImage != null)
                       ? theImage.Value
                       : null;
        }

        /// <summary>
        /// The binding is one-way, so converting back is never supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
