/*
 * Chooses between exporting files unprocessed or as JPEG; each value carries a localized
 * description.
 */
using PelveNex.LocalizationHelpers;
using System.ComponentModel;

namespace FlickrExport.Interfaces
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum FlickrImageFormat
    {
        [LocalizableEnum("Export selected file(s) without processing")]
        Original = -1,
        [LocalizableEnum("Process as JPEG and export")]
        Jpeg = 0,
    }
}
