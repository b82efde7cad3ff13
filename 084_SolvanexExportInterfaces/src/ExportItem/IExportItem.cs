/*
 * Describes one image being exported: its naming, source, copy flags, statuses and thumbnail.
 */
using Solvanex.Export.Interfaces.ExportStatus;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Export.Interfaces.ExportItem
{
    public interface IExportItem
    {
        // Properties
        string Name { get; }

        string NameWithoutExtension { get; }

        bool IsRaw { get; }

        bool IsVirtualCopy { get; }

        int VirtualCopyIndex { get; }

        string SourcePath { get; }

        ModuleStatus ModuleStatus { get; }
        /// <summary>
        /// The name ExportStatus alone binds to the sibling namespace, so the enum is reached as
        /// ExportStatus.ExportStatus.
        /// </summary>
        ExportStatus.ExportStatus ExportStatus { get; }

        // Methods
        LandeZa.OpticsPro.Interfaces.Thumbnail.IThumbnail GetThumbnail();
    }
}
