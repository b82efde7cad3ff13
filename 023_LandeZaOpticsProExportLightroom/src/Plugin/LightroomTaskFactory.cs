/*
 * Adapts the shared open-with task factory to Lightroom by supplying the helper executable's path
 * and the arguments that depend on the Lightroom session; the injected services go to the base
 * unchanged.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Plugin
{
    using System.IO;
    using System.Reflection;

    using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
    using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
    using LandeZa.OpticsPro.Export.OpenWith.Plugin;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Helpers;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using Solvanex.Export.Interfaces;
    using Solvanex.Export.Interfaces.ExportStatus;
    using Solvanex.Export.Interfaces.ProcessingChecker;

    /// <summary>
    /// Factory of lightroom tasks.
    /// </summary>
    internal class LightroomTaskFactory : OpenWithExportTaskFactoryBase<ILightroomSession>
    {
        public LightroomTaskFactory(
            IExportStatusService exportStatusService,
            IProcessingService processingService,
            IProcessingChecker processingChecker,
            INoiseCorrectionHelper noiseCorrectionHelper,
            IProcessRunner processRunner,
            IDescription description)
            : base(
                exportStatusService,
                processingService,
                processingChecker,
                noiseCorrectionHelper,
                processRunner,
                description)
        {
        }

        /// <summary>
        /// The version argument comes first, and the weak mode switch follows only when processed
        /// images are exported. For a Lightroom 6.0 session that exports processed images, the list
        /// starts with --lr-version=6.0 and then --weak-export-mode; the same session flag also
        /// sets the per-file argument format inside the provider.
        /// </summary>
        protected override IOpenWithArgumentProvider CreateApplicationArgumentsProvider(ILightroomSession session)
        {
            var argumentsProvider = new LightroomArgumentsProvider(session.ExportOriginalImages);
            argumentsProvider.AddArgument(string.Format("--lr-version={0}", session.Application.Version));
            if (!session.ExportOriginalImages)
            {
                argumentsProvider.AddArgument("--weak-export-mode");
            }
            return argumentsProvider;
        }

        /// <summary>
        /// The helper is looked up in the folder of this plug-in's assembly, whatever the session
        /// holds.
        /// </summary>
        protected override string GetApplicationPath(ILightroomSession session)
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"lightroom-export.exe");
        }
    }
}
