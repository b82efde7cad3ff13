using LandeZa.OpticsPro.Interfaces.OutputSettings;
using Solvanex.Export.Interfaces.ExportItem;

namespace LandeZa.OpticsPro.Export.OpenWith.Interfaces
{
    /// <summary>
    /// Export item sent to another application, carrying the output settings it is rendered with.
    /// </summary>
    public interface IOpenWithItem : IExportItem
    {
        /// <summary>
        /// Null until the task factory assigns the settings resolved for this item.
        /// </summary>
        IFileOutputSettings OutputSettings { get; set; }

        /// <summary>
        /// Width of the source image from its metadata; null when the item has no metadata.
        /// </summary>
        long? SourceWidth { get; }

        /// <summary>
        /// Height of the source image from its metadata; null when the item has no metadata.
        /// </summary>
        long? SourceHeight { get; }
    }
}
