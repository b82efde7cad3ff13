/*
 * Turns an exposure-program value from a WPF binding into one of eight icon images, for display
 * only. The bound value is turned into a string, parsed by name or number into
 * ExifExposureProgram, and looked up in a static table of lazily loaded bitmaps. The table decides
 * the outcome: an icon, no image at all, or no change to the target. The images are shared by
 * every instance of the converter, and each one is loaded at most once, the first time a matching
 * value is converted.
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
    public class ExposureProgramToIconConverter : IValueConverter
    {
        #region images

        /// <summary>
        /// Each Lazy waits to build its BitmapImage until Value is first read, so an icon's
        /// resource in the Dop.Correction.Exif assembly is only loaded when that mode is first
        /// shown.
        /// </summary>
        private static readonly Lazy<ImageSource> ExposureProgramManual =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/exposure-program-manual.png"))
                );
        private static readonly Lazy<ImageSource> ExposureProgramNormal =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/exposure-program-normal.png"))
                );
        private static readonly Lazy<ImageSource> ExposureProgramAperture =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/exposure-program-aperture.png"))
                );
        private static readonly Lazy<ImageSource> ExposureProgramShutter =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/exposure-program-shutter.png"))
                );
        private static readonly Lazy<ImageSource> ExposureProgramCreative =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/exposure-program-creative.png"))
                );
        private static readonly Lazy<ImageSource> ExposureProgramAction =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/exposure-program-action.png"))
                );
        private static readonly Lazy<ImageSource> ExposureProgramPortrait =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/exposure-program-portrait.png"))
                );
        private static readonly Lazy<ImageSource> ExposureProgramLandscape =
            new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(
                                             new Uri("pack://application:,,,/Dop.Correction.Exif;component/Resources/exposure-program-landscape.png"))
                );


        /// <summary>
        /// NotDefined has a null entry, so Convert returns null for it and clears the target image.
        /// A value that is absent from the table gets Binding.DoNothing instead, which leaves the
        /// target's current image as it was.
        /// </summary>
        private static readonly Dictionary<ExifExposureProgram, Lazy<ImageSource>> ExposureProgramIconDictionary = new Dictionary<ExifExposureProgram, Lazy<ImageSource>>()
        {
            {ExifExposureProgram.NotDefined, null},
            {ExifExposureProgram.Manual, ExposureProgramManual},
            {ExifExposureProgram.NormalProgram, ExposureProgramNormal},
            {ExifExposureProgram.AperturePriority, ExposureProgramAperture},
            {ExifExposureProgram.ShutterPriority, ExposureProgramShutter},
            {ExifExposureProgram.CreativeProgram, ExposureProgramCreative},
            {ExifExposureProgram.ActionProgram, ExposureProgramAction},
            {ExifExposureProgram.PortraitMode, ExposureProgramPortrait},
            {ExifExposureProgram.LandscapeMode, ExposureProgramLandscape}
        };


        #endregion
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source keeps whatever image is already displayed rather than clearing it.
            if (value == null)
                return Binding.DoNothing;

            ExifExposureProgram mode;
            // The result of TryParse is not checked. If the string is neither a member name nor a
            // number, mode stays at the enum's zero value and is looked up as that value. A
            // numeric string parses to that number even if no member has it, and it then misses
            // the table below.
            Enum.TryParse(value.ToString(), out mode);
            Lazy<ImageSource> theImage;
            if (!ExposureProgramIconDictionary.TryGetValue(mode, out theImage))
                return Binding.DoNothing;

            return (theImage != null)
                       ? theImage.Value
                       : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way use is supported; a binding that writes a value back through this
            // converter throws.
            throw new NotSupportedException();
        }
    }
}
