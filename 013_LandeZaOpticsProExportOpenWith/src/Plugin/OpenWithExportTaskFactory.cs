using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using LandeZa.OpticsPro.Export.OpenWith.Service;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;

using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ProcessingChecker;
using Solvanex.Export.Interfaces.Session;

using LandeZa.OpticsPro.Interfaces.Helpers;
using Solvanex.Export.Interfaces.ExportStatus;

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    /// <summary>
    /// Factory to create Open With export tasks.
    /// </summary>
    public class OpenWithExportTaskFactory : OpenWithExportTaskFactoryBase<IOpenWithSession>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenWithExportTaskFactory"/> class.
        /// </summary>
        /// <param name="exportStatusService">The service to use to report export progression.</param>
        /// <param name="processingService">The service to use to process the input image.</param>
        /// <param name="processingChecker">The service to use to check if processing must be done.</param>
        /// <param name="noiseCorrectionHelper">The helper to use to initialize noise correction settings if null.</param>
        /// <param name="processRunner">The service to use to start the Open With target application.</param>
        /// <param name="exportPluginDescription">The export plugin description to use to resolve conflicts.</param>
        public OpenWithExportTaskFactory(
            IExportStatusService exportStatusService,
            IProcessingService processingService,
            IProcessingChecker processingChecker,
            INoiseCorrectionHelper noiseCorrectionHelper,
            IProcessRunner processRunner,
            IDescription exportPluginDescription)
            : base(exportStatusService, processingService, processingChecker, noiseCorrectionHelper, processRunner, exportPluginDescription)
        {
        }
    }
}
