/*
 * Builds one Open With export item from an input item and its services, and logs the item's source
 * width and height as soon as it exists.
 */
using PostSharp.Patterns.Contracts;

using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using LandeZa.OpticsPro.Export.OpenWith.Service;
using LandeZa.OpticsPro.Export.OpenWith.Utils;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;

using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    /// <summary>
    /// Factory to create Open With export items.
    /// </summary>
    public class OpenWithExportItemFactory : IExportItemFactory
    {
        /// <summary>
        /// The PostSharp NotNull contracts reject a null argument before the body runs, so the
        /// constructor call below always receives all four services.
        /// </summary>
        public IExportItem Create(
            [NotNull] IDopItem dopItem,
            [NotNull] IExportStatusController exportStatusController,
            [NotNull] ICorrectionSettingsService correctionSettingsService,
            [NotNull] IProcessingServiceStatistics processingServiceStatistics)
        {
            // SourceWidth and SourceHeight are read right after construction for the log line, so
            // the item must expose them without any further setup.
            IOpenWithItem exportItem = new OpenWithItem(dopItem, exportStatusController, correctionSettingsService, processingServiceStatistics);
            Log.Helper.OpenWith()
                .Info("CMS image in Open with : WIDTH = {0} - HEIGHT = {1}",
                    exportItem.SourceWidth,
                    exportItem.SourceHeight);

            return exportItem;
        }
    }
}
