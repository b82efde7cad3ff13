/*
 * Resampling method for resized output. Auto comes first, so it is the enum's default value 0, and
 * the other members name standard interpolation kernels shown with localized labels.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ImageInterpolation {
        [LocalizableEnum("Auto")]
        Auto,
        [LocalizableEnum("Average")]
        Average,
        [LocalizableEnum("Bicubic")]
        Bicubic,
        [LocalizableEnum("Bicubic sharper")]
        BicubicSharper,
        [LocalizableEnum("Bilinear")]
        Bilinear
    }
}
