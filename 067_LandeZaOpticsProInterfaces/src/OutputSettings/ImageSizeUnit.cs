/*
 * Unit for output width and height: pixels, centimetres or inches, each shown with a short
 * localized label.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ImageSizeUnit {
        [LocalizableEnum("pixels")]
        Pixels,
        [LocalizableEnum("cm")]
        Centimeters,
        [LocalizableEnum("in")]
        Inches
    }
}
