/*
 * Creates FileExportItem instances for the export framework. The sidecar service and file source
 * handler are captured once in the constructor and shared by every item this factory makes.
 * Per-call inputs such as the item, status controller, correction settings and statistics arrive
 * with each Create call and are forwarded unchanged.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.UI.Interfaces;
using Solvanex.Export.Common.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;

namespace FileExport.Plugin
{
    class FileExportItemFactory : IExportItemFactory
    {
        #region Fields

        private readonly ISidecarService sidecarService;

        private readonly IDopFileSourceHandler fileSourceHandler;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// The constructor is internal, so only code in this assembly can construct the factory.
        /// </summary>
        internal FileExportItemFactory(
            [NotNull]ISidecarService sidecarService,
            [NotNull]IDopFileSourceHandler fileSourceHandler)
        {
            this.sidecarService = sidecarService;
            this.fileSourceHandler = fileSourceHandler;
        }

        #endregion
        #region Methods

        #region IExportItemFactory Members

        public IExportItem Create(
            [NotNull]IDopItem dopItem,
            IExportStatusController exportStatusController,
            ICorrectionSettingsService correctionSettingsService, IProcessingServiceStatistics processingServiceStatistics)
        {
            // The argument order differs from this method's signature. The stored services come
            // first, then statistics, correction settings, item and controller, which matches the
            // FileExportItem constructor.
            IExportItem exportItem = new FileExportItem(this.sidecarService, this.fileSourceHandler, processingServiceStatistics, correctionSettingsService, dopItem, exportStatusController);

            return exportItem;
        }

        #endregion

        #endregion


    }
}
