/*
 * Wraps one IDopItem as an export item that processing can turn into work. The base ExportItem
 * receives the item, status controller, correction settings and statistics. This class also keeps
 * the sidecar service, file source handler and statistics, so that CreateProcessingItem can hand
 * them, with the requested output settings, to a new CoreExportProcessingItem.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Export.Common;
using Solvanex.Export.Common.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Processing;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using FileExport.Interfaces;
using PostSharp.Patterns.Contracts;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace FileExport.Plugin
{
    class FileExportItem : ExportItem,
                           IProcessableExportItem,
                           IFileExportItem
        
    {
        #region Fields

        private readonly ISidecarService sidecarService;

        private readonly IDopFileSourceHandler fileSourceHandler;

        private readonly IProcessingServiceStatistics processingServiceStatistics;

        #endregion

        #region Constructors and Destructor

        public FileExportItem(
            [NotNull]ISidecarService sidecarService,
            [NotNull]IDopFileSourceHandler fileSourceHandler,
            [NotNull]IProcessingServiceStatistics processingServiceStatistics,
            ICorrectionSettingsService correctionSettingsService, IDopItem dopItem, IExportStatusController exportStatusController)
            : base(dopItem, exportStatusController, correctionSettingsService, processingServiceStatistics)
        {
            this.sidecarService = sidecarService;
            this.fileSourceHandler = fileSourceHandler;
            this.processingServiceStatistics = processingServiceStatistics;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes the base class's DopItem as a public property. The getter reads straight through
        /// to the base value, so the two never differ.
        /// </summary>
        public IDopItem DopItem
        {
            get { return base.DopItem; }
        }

        #endregion
        #region Methods

        #region IProcessableExportItem Members

        /// <summary>
        /// This is an explicit implementation, so it is reachable only through an
        /// IProcessableExportItem reference. Each call returns a new processing item built from
        /// this item's DopItem, the base ProcessingSource and the output settings passed in.
        /// </summary>
        INotifiableProcessingItem IProcessableExportItem.CreateProcessingItem(IEnumerable<IFileOutputSettings> outputSettings)
        {
            return new CoreExportProcessingItem(this.DopItem, this.ProcessingSource, outputSettings, this.sidecarService, this.fileSourceHandler, this.processingServiceStatistics);
        }

        #endregion

        #endregion


    }
}
