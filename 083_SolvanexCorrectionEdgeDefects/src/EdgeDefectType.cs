/*
 * Lists the edge defect textures a user can pick: eight color leaks and six white leaks after an
 * Undefined member. Each member carries three attributes: a display name for localization, a key
 * that the AppKit settings layer reads and writes, and the path of a preview image. The
 * LocalizedEnumConverter on the type turns members into display text.
 */
using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;
using Solvanex.Correction.Common;

namespace Solvanex.Correction.EdgeDefects
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EdgeDefectType
    {
        /// <summary>
        /// Undefined is the zero value and has an empty key, an empty display name and a
        /// placeholder preview.
        /// </summary>
        [LocalizableEnum("")]
        [AppKitEnum("")]
        [PreviewImage(@"Resources\Defects\Previews\no-preview.png")]
        Undefined = 0,

        #region Color

        /// <summary>
        /// Members after Undefined take implicit values, ColorLeak1 = 1 through ColorLeak8 = 8.
        /// Inserting or reordering members shifts the number of every later member.
        /// </summary>
        [LocalizableEnum("Color Leak 1")]
        [AppKitEnum("fuitelum1")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_01_color 1.png")]
        ColorLeak1,

        [LocalizableEnum("Color Leak 2")]
        [AppKitEnum("fuitelum2")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_02_color 2.png")]
        ColorLeak2,

        [LocalizableEnum("Color Leak 3")]
        [AppKitEnum("fuitelum4d")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_03_color 3.png")]
        ColorLeak3,

        [LocalizableEnum("Color Leak 4")]
        [AppKitEnum("fuitelum5")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_04_color 4.png")]
        ColorLeak4,

        [LocalizableEnum("Color Leak 5")]
        [AppKitEnum("fuitelum6b")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_05_color 5.png")]
        ColorLeak5,

        [LocalizableEnum("Color Leak 6")]
        [AppKitEnum("fuitelum7a")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_06_color 6.png")]
        ColorLeak6,

        [LocalizableEnum("Color Leak 7")]
        [AppKitEnum("fuitelum1c")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_07_color 7.png")]
        ColorLeak7,

        [LocalizableEnum("Color Leak 8")]
        [AppKitEnum("fuitelum2b")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_08_color 8.png")]
        ColorLeak8,

        #endregion

        #region White

        /// <summary>
        /// The White members continue the numbering at WhiteLeak1 = 9 through WhiteLeak6 = 14.
        /// Their keys are the keys of ColorLeak1 to ColorLeak6 with "BW" appended, so the two
        /// groups must stay paired when keys change.
        /// </summary>
        [LocalizableEnum("White Leak 1")]
        [AppKitEnum("fuitelum1BW")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_09_white 1.png")]
        WhiteLeak1,

        [LocalizableEnum("White Leak 2")]
        [AppKitEnum("fuitelum2BW")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_10_white 2.png")]
        WhiteLeak2,

        [LocalizableEnum("White Leak 3")]
        [AppKitEnum("fuitelum4dBW")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_11_white 3.png")]
        WhiteLeak3,

        [LocalizableEnum("White Leak 4")]
        [AppKitEnum("fuitelum5BW")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_12_white 4.png")]
        WhiteLeak4,

        [LocalizableEnum("White Leak 5")]
        [AppKitEnum("fuitelum6bBW")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_13_white 5.png")]
        WhiteLeak5,

        [LocalizableEnum("White Leak 6")]
        [AppKitEnum("fuitelum7aBW")]
        [PreviewImage(@"Resources\Defects\Previews\preview_defect_14_white 6.png")]
        WhiteLeak6,

        #endregion
    }
}
