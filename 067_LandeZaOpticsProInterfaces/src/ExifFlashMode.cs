/*
 * Lists the EXIF Flash tag values this application names, stored as short with localizable display
 * text; each member name ends in the hex digits of its value. The value is a bit field: bit 0
 * means fired, bits 1 and 2 give return-light status, bits 3 and 4 give the flash mode, bit 5
 * means no flash function, and bit 6 means red-eye reduction.
 */
using System.ComponentModel;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Interfaces
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ExifFlashMode : short
    {
        [LocalizableEnum("Flash did not fire")]
        ExifFlashMode0 = 0,
        [LocalizableEnum("Flash fired")]
        ExifFlashMode01 = 1,
        /// <summary>
        /// Value 5 sets the fired bit plus return status 10 in bits 1 and 2 (not detected); value 7
        /// sets both bits (detected).
        /// </summary>
        [LocalizableEnum("Strobe return light not detected")]
        ExifFlashMode05 = 5,
        [LocalizableEnum("Strobe return light detected")]
        ExifFlashMode07 = 7,
        [LocalizableEnum("On, Did not fire")]
        ExifFlashMode08 = 0x08,
        /// <summary>
        /// Bits 3 and 4 equal to 01 (0x08) mark compulsory mode, so 0x09 is that mode with the
        /// fired bit added.
        /// </summary>
        [LocalizableEnum("Flash fired, compulsory flash mode")]
        ExifFlashMode09 = 0x09,
        [LocalizableEnum("Flash fired, compulsory flash mode, return light not detected")]
        ExifFlashMode0D = 0x0D,
        [LocalizableEnum("Flash fired, compulsory flash mode, return light detected")]
        ExifFlashMode0F = 0x0F,
        [LocalizableEnum("Flash did not fire, compulsory flash mode")]
        ExifFlashMode10 = 0x10,
        [LocalizableEnum("Off, Flash did not fire, return light not detected")]
        ExifFlashMode14 = 0x14,
        /// <summary>
        /// Bits 3 and 4 equal to 11 (0x18) mark auto mode; 0x19, 0x1D and 0x1F add the fired and
        /// return bits to it.
        /// </summary>
        [LocalizableEnum("Flash did not fire, auto mode")]
        ExifFlashMode18 = 0x18,
        [LocalizableEnum("Flash fired, auto mode")]
        ExifFlashMode19 = 0x19,
        [LocalizableEnum("Flash fired, auto mode, return light not detected")]
        ExifFlashMode1D = 0x1D,
        [LocalizableEnum("Flash fired, auto mode, return light detected")]
        ExifFlashMode1F = 0x1F,
        [LocalizableEnum("No flash function")]
        ExifFlashMode20 = 0x20,
        [LocalizableEnum("Off, no flash function")]
        ExifFlashMode30 = 0x30,
        /// <summary>
        /// Bit 6 (0x40) marks red-eye reduction; for example, 0x4F is 0x40 red-eye plus 0x08
        /// compulsory plus 0x07 fired with return detected.
        /// </summary>
        [LocalizableEnum("Flash fired, red-eye reduction mode")]
        ExifFlashMode41 = 0x41,
        [LocalizableEnum("Flash fired, red-eye reduction mode, return light not detected")]
        ExifFlashMode45 = 0x45,
        [LocalizableEnum("Flash fired, red-eye reduction mode, return light detected")]
        ExifFlashMode47 = 0x47,
        [LocalizableEnum("Flash fired, compulsory flash mode, red-eye reduction mode")]
        ExifFlashMode49 = 0x49,
        [LocalizableEnum("Flash fired, compulsory flash mode, red-eye reduction mode, return light not detected")]
        ExifFlashMode4D = 0x4D,
        [LocalizableEnum("Flash fired, compulsory flash mode, red-eye reduction mode, return light detected")]
        ExifFlashMode4F = 0x4F,
        /// <summary>
        /// From here on the values are written in decimal but still match the hex suffixes: 80 is
        /// 0x50, 89 is 0x59, 93 is 0x5D and 95 is 0x5F.
        /// </summary>
        [LocalizableEnum("Off, red-eye reduction mode")]
        ExifFlashMode50 = 80,
        [LocalizableEnum("Flash did not fire, auto mode, red-eye reduction mode")]
        ExifFlashMode58 = 0x58,
        [LocalizableEnum("Flash fired, auto mode, red-eye reduction mode")]
        ExifFlashMode59 = 89,
        [LocalizableEnum("Flash fired, auto mode, return light not detected, red-eye reduction mode")]
        ExifFlashMode5D = 93,
        [LocalizableEnum("Flash fired, auto mode, return light detected, red-eye reduction mode")]
        ExifFlashMode5F = 95
    }
}
