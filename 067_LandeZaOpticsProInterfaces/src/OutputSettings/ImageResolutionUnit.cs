/*
 * Unit for output resolution, per inch or per centimetre; the dpi member's localized label reads
 * ppi.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ImageResolutionUnit {
        [LocalizableEnum("ppi")]
        dpi,

        [LocalizableEnum("ppc")]
        ppc
    }
}
