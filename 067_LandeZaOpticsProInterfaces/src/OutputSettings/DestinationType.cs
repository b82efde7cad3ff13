/*
 * Choice of output location, either the original image's folder or a custom folder, shown with
 * localized labels.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum DestinationType {
        [LocalizableEnum("Original image folder")]
        OriginalFolder,
        [LocalizableEnum("Custom folder")]
        CustomFolder
    }
}
