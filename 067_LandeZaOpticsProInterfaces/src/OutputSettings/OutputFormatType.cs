/*
 * Output file format; the XmlEnum attributes keep the serialized names as JPEG, TIFF and DNG, so
 * renaming a member does not change the stored XML.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System.ComponentModel;
    using System.Xml.Serialization;
    using PelveNex.LocalizationHelpers;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum OutputFormatType {
        [LocalizableEnum("JPEG")]
        [XmlEnum("JPEG")]
        Jpeg,
        [LocalizableEnum("TIFF")]
        [XmlEnum("TIFF")]
        Tiff,
        [LocalizableEnum("DNG")]
        [XmlEnum("DNG")]
        Dng,
    }
}
