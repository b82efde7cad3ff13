using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using PostSharp.Patterns.Contracts;

namespace FileExport.Plugin
{
    /// <summary>
    /// This class creates the instances of the domain-specified class derived
    /// from <see cref="IExportItem"/>.
    /// </summary>
    /// <seealso cref="IExportItem"/>
    internal class FileExportItemFactory : IExportItemFactory
    {
        #region Fields

        /// <summary>
        /// These services are shared by every item this factory creates.
        /// </summary>
        private readonly ISidecarService sidecarService;

        private readonly IDopFileSourceHandler fileSourceHandler;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FileExportItemFactory"/> class.
        /// </summary>
        /// <param name="sidecarService">The sidecar service.</param>
        /// <param name="fileSourceHandler">The file source handler.</param>
        internal FileExportItemFactory([NotNull] ISidecarService sidecarService,
                                       [NotNull] IDopFileSourceHandler fileSourceHandler)
        {
            // [NotNull] makes PostSharp throw on null before these assignments.
            this.sidecarService = sidecarService;
            this.fileSourceHandler = fileSourceHandler;
        }

        #endregion Constructor

        #region IExportItemFactory Members

        /// <summary>
        /// Creates an instance of a class derived from <see cref="IExportItem"/>
        /// defining specific information about the file being processed as
        /// described by the parameter item.
        /// </summary>
        /// <param name="item">The file being processed.</param>
        /// <param name="statusController">Instance of the class in charge controlling the status of the whole process.</param>
        /// <param name="correctionSettingsService">Instance of the class in charge of using correction settings.</param>
        /// <param name="statistics">The processing statistics.</param>
        /// <returns>
        /// An instance of a class derived from <see cref="IExportItem"/> that
        /// will be used throughout the export process.
        /// </returns>
        public IExportItem Create([NotNull] IDopItem item, IExportStatusController statusController, ICorrectionSettingsService correctionSettingsService, IProcessingServiceStatistics statistics)
        {
            // A new item is created on each call. Only item carries [NotNull] here; statistics is
            // checked by FileExportItem's own contract, while statusController and
            // correctionSettingsService pass through unchecked.
            FileExportItem exportItem = new FileExportItem(this.sidecarService,
                                                           this.fileSourceHandler,
                                                           statistics,
                                                           correctionSettingsService,
                                                           item,
                                                           statusController);
            return exportItem;
        }

        #endregion IExportItemFactory Members
    }
}
