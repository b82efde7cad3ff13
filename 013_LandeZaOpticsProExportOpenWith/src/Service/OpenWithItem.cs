/*
 * Wraps a DOP item for the open-with export path. It adds the chosen file output settings and
 * exposes the source image size. The size is read from the item's metadata, which is looked up
 * only when the item reports that it has metadata. When there is no metadata, both SourceWidth and
 * SourceHeight are null.
 */
namespace LandeZa.OpticsPro.Export.OpenWith.Service
{
    using LandeZa.OpticsPro.Export.Service;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using LandeZa.OpticsPro.DopCommon;

    using Solvanex.Export.Common;
    using Solvanex.Export.Interfaces.ExportItem;

    using Solvanex.Export.Interfaces.ExportStatus;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
    using PelveNex.CorrectionEngine.Settings.Interfaces;

    public class OpenWithItem : ExportItem, IOpenWithItem
    {
        public OpenWithItem(IDopItem dopItem, IExportStatusController exportStatusController, ICorrectionSettingsService correctionSettingsService, IProcessingServiceStatistics processingServiceStatistics)
            : base(dopItem, exportStatusController, correctionSettingsService, processingServiceStatistics)
        {
        }

        public IFileOutputSettings OutputSettings { get; set; }

        public long? SourceWidth
        {
            // Yields null when the item has no metadata, so callers must handle an unknown width.
            get { return this.Metadata == null ? null : this.Metadata.Width; }
        }

        public long? SourceHeight
        {
            get { return this.Metadata == null ? null : this.Metadata.Height; }
        }

        /// <summary>
        /// Read as ExportItem reads IsRaw: only an item that has metadata is asked for it.
        /// </summary>
        private IDOPMetadata Metadata
        {
            // The cast assumes that any source whose item reports HasMetadata implements
            // IDopMetadataHolder. Any other source throws InvalidCastException here.
            get { return this.DopItem.HasMetadata ? ((IDopMetadataHolder)this.DopItem.Source).Metadata : null; }
        }
    }
}
