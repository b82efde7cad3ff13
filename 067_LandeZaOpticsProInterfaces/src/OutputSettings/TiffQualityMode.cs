/*
 * TIFF output depth choice: 8-bit, 8-bit compressed or 16-bit, shown with localized labels.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings
{
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TiffQualityMode
    {
        [LocalizableEnum("8-bit")]
        Tiff8bit,
        [LocalizableEnum("8-bit compressed")]
        Tiff8bitCompressed,
        [LocalizableEnum("16-bit")]
        Tiff16bit
    }
}
