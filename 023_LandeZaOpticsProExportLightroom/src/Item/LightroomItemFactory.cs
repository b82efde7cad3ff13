/*
 * Builds the Lightroom export item for each processed image by wrapping the given item, status
 * controller, correction settings and statistics in a LightroomItem, which adds nothing to the
 * shared open-with item behaviour.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Item
{
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using Solvanex.Export.Interfaces.ExportItem;
    using Solvanex.Export.Interfaces.ExportStatus;
    using PelveNex.CorrectionEngine.Settings.Interfaces;

    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// Lightroom specific implementation of the <see cref="IExportItemFactory"/> interface.
    /// </summary>
    public class LightroomItemFactory : IExportItemFactory
    {
        /// <summary>
        /// The first three arguments carry NotNull contracts, so a null there fails before anything
        /// is built; the statistics argument has no contract and is passed on as given.
        /// </summary>
        public IExportItem Create(
            [NotNull] IDopItem dopItem, [NotNull] IExportStatusController exportStatusController, [NotNull] ICorrectionSettingsService correctionSettingsService, IProcessingServiceStatistics processingServiceStatistics)
        {
            return new LightroomItem(dopItem, exportStatusController, correctionSettingsService, processingServiceStatistics);
        }
    }
}
