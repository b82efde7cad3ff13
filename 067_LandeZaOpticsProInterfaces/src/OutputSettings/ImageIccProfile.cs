/*
 * Output colour profile choice: the original profile, sRGB, AdobeRGB, or a custom profile that
 * goes with IFileOutputSettings.CustomIccProfile.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ImageIccProfile {
        [LocalizableEnum("Original")]
        Original,
        [LocalizableEnum("sRGB")]
        sRGB,
        [LocalizableEnum("AdobeRGB")]
        AdobeRGB,
        [LocalizableEnum("Custom")]
        Custom
    }
}
