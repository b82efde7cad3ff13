/*
 * Chooses how images are exported: Original (-1) sends files unprocessed, and Jpeg (0) processes
 * them first.
 */
using System.ComponentModel;
using PelveNex.LocalizationHelpers;

namespace FacebookExport.Interfaces
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum FacebookImageFormat
    {
        [LocalizableEnum("Export selected file(s) without processing")]
        Original = -1,
        [LocalizableEnum("Process as JPEG and export")]
        Jpeg = 0
    }
}
