namespace LandeZa.OpticsPro.Export.Lightroom.Item
{
    using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
    using LandeZa.OpticsPro.Export.OpenWith.Service;
    using LandeZa.OpticsPro.Interfaces;

    using Solvanex.Export.Interfaces.ExportStatus;
    using PelveNex.CorrectionEngine.Settings.Interfaces;

    using LandeZa.OpticsPro.Interfaces.Processing;
    using Solvanex.Export.Interfaces.ExportItem;

    /// <summary>
    /// Lightroom specific implementation of the <see cref="IExportItem"/> interface.
    /// </summary>
    public class LightroomItem : OpenWithItem, ILightroomItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightroomItem"/> class.
        /// </summary>
        /// <param name="dopItem">
        /// The dop item.
        /// </param>
        /// <param name="exportStatusController">
        /// The export status controller.
        /// </param>
        /// <param name="correctionSettingsService">
        /// The correction settings service.
        /// </param>
        /// <param name="processingServiceStatistics">Processing statistics.</param>
        public LightroomItem(
            IDopItem dopItem,
            IExportStatusController exportStatusController,
            ICorrectionSettingsService correctionSettingsService,
            IProcessingServiceStatistics processingServiceStatistics)
            : base(dopItem, exportStatusController, correctionSettingsService, processingServiceStatistics)
        {
        }
    }
}
