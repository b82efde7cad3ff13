using System.ComponentModel;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Export.OpenWith.Interfaces
{
    /// <summary>
    /// The formats offered when sending images to an application: the rendered formats keep the
    /// values of <see cref="OutputFormatType"/>, so the two convert by cast; Original sends the
    /// source files unrendered. Display names are the resources named after each member's full
    /// name (Properties/Resources).
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ExportImageFormat
    {
        Jpeg = OutputFormatType.Jpeg,
        Tiff = OutputFormatType.Tiff,
        Dng = OutputFormatType.Dng,
        Original
    }
}
