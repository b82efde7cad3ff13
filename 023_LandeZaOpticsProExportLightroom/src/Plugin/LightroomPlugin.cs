/*
 * Registers Lightroom as a shared export plug-in and builds, in its importing constructor, every
 * part the export framework reads: descriptions, item, control, session and task factories, and
 * progression options and formatter. Injected services are checked for null and then passed to the
 * factories that need them: the discovery service and installer go to the control factory, and the
 * status, processing, noise and process-runner services go to the task factory. These parts are
 * exposed through properties with private setters, so they do not change after construction.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Plugin
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using LandeZa.OpticsPro.Export.Lightroom.Properties;
    using LandeZa.OpticsPro.Export.OpenWith.Plugin;
    using PelveNex.Helpers;

    using Solvanex.Analytics.Attributes;
    using Solvanex.Analytics.Interfaces;
    using Solvanex.Export.Common;
    using Solvanex.Export.Common.Commands;
    using Solvanex.Export.Interfaces;
    using Solvanex.Export.Interfaces.ActionCommand;
    using Solvanex.Export.Interfaces.Control;
    using Solvanex.Export.Interfaces.ExportItem;
    using Solvanex.Export.Interfaces.ExportStatus;
    using Solvanex.Export.Interfaces.ProcessingChecker;
    using Solvanex.Export.Interfaces.Session;
    using Solvanex.Export.Interfaces.Tasks;

    using LandeZa.OpticsPro.Export.Lightroom.Item;
    using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
    using LandeZa.OpticsPro.Export.Lightroom.Session;
    using LandeZa.OpticsPro.Interfaces.Helpers;
    using LandeZa.OpticsPro.Interfaces.Processing;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Progression;

    using PelveNex.Extensibility;

    /// <summary>
    /// The Lightroom plug-in class.
    /// </summary>
    [AnalyticsObject("Lr")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LightroomPlugin : IExportPlugin
    {
        /// <summary>
        /// The process runner is the export registered under the contract name
        /// NoWindowProcessRunner rather than any IProcessRunner, so the task factory starts the
        /// helper through that particular runner.
        /// </summary>
        [ImportingConstructor]
        public LightroomPlugin(
            IExportStatusService exportStatusService,
            IProcessingService processingService,
            IProcessingChecker processingChecker,
            INoiseCorrectionHelper noiseCorrectionHelper,
            ILightroomDiscoveryService lightroomDiscoveryService,
            ILightroomPluginInstaller lightroomPluginInstaller,
            [Import("NoWindowProcessRunner", typeof(IProcessRunner))] IProcessRunner processRunner)
        {
            if (exportStatusService == null)
            {
                throw new System.ArgumentNullException("exportStatusService");
            }
            if (processingService == null)
            {
                throw new System.ArgumentNullException("processingService");
            }
            if (noiseCorrectionHelper == null)
            {
                throw new System.ArgumentNullException("noiseCorrectionHelper");
            }
            if (lightroomDiscoveryService == null)
            {
                throw new System.ArgumentNullException("lightroomDiscoveryService");
            }

            if (lightroomPluginInstaller == null)
            {
                throw new System.ArgumentNullException("lightroomPluginInstaller");
            }
            if (processRunner == null)
            {
                throw new System.ArgumentNullException("processRunner");
            }

            // Description must be set before the task factory is built, because that factory
            // receives this.Description; building them in the other order would pass it null.
            this.Description = this.CreateExportDescription();
            this.CommandDescriptor = this.CreateExportCommandDescriptor();
            // The item and session factories take no dependencies and are created directly.
            this.ExportItemFactory = new LightroomItemFactory();
            this.ExportControlFactory = new LightroomControlFactory(lightroomDiscoveryService, lightroomPluginInstaller);
            this.ExportSessionFactory = new LightroomSessionFactory();
            this.ExportTaskFactory = new LightroomTaskFactory(
                exportStatusService,
                processingService,
                processingChecker,
                noiseCorrectionHelper,
                processRunner,
                this.Description);

            // Progress uses the shared open-with window options but gets its title from the
            // Lightroom formatter.
            this.ProgressionWindowOptions = new OpenWithProgressionOptions();
            this.ProgressionFormatter = new LightroomProgressionDescription();
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public IDescription Description { get; private set; }

        /// <summary>
        /// Gets the command descriptor.
        /// </summary>
        /// <value>The command descriptor.</value>
        public IExportCommandDescriptor CommandDescriptor { get; private set; }

        /// <summary>
        /// Gets the export item factory.
        /// </summary>
        public IExportItemFactory ExportItemFactory { get; private set; }

        /// <summary>
        /// Gets the export control factory.
        /// </summary>
        /// <value>The export control factory.</value>
        public IExportControlFactory ExportControlFactory { get; private set; }

        /// <summary>
        /// Gets the export session factory.
        /// </summary>
        /// <value>The export session factory.</value>
        public IExportSessionFactory ExportSessionFactory { get; private set; }

        /// <summary>
        /// Gets the export task factory.
        /// </summary>
        /// <value>The export task factory.</value>
        public IExportTaskFactory ExportTaskFactory { get; private set; }

        /// <summary>
        /// The action command factory.
        /// </summary>
        public IActionCommandFactory ActionCommandFactory
        {
            // No action command factory is offered, so callers that read this property receive
            // null and must handle it.
            get
            {
                return null;
            }
        }

        public IProgressionWindowOptions ProgressionWindowOptions { get; private set; }

        public IProgressionFormatter ProgressionFormatter { get; private set; }

        /// <summary>
        /// The icons load from the LightroomExport assembly's resources through pack URIs at 24 and
        /// 64 pixels, and the name comes from the localized resource strings.
        /// </summary>
        private ExportDescription CreateExportDescription()
        {
            return new ExportDescription
            {
                Icon = new BitmapImage(new System.Uri("pack://application:,,,/LightroomExport;component/Resources/Lightroom_24x24.png")),
                LargeIcon = new BitmapImage(new System.Uri("pack://application:,,,/LightroomExport;component/Resources/Lightroom_64x64.png")),
                IconStyle = ExportIconStyle.BasicImage,
                Name = Resources.LightroomWindowTitle
            };
        }

        /// <summary>
        /// Builds the command descriptor with the identifier LightroomCommand, an 18-pixel icon and
        /// the LightroomExport resource string for both text arguments; the empty InputGesture
        /// array binds no keyboard shortcut.
        /// </summary>
        private ExportCommandDescriptor CreateExportCommandDescriptor()
        {
            return new ExportCommandDescriptor(
                "LightroomCommand",
                new System.Uri("pack://application:,,,/LightroomExport;component/Resources/Lightroom_18x18.png"),
                ExportIconStyle.BasicImage,
                Resources.LightroomExport,
                Resources.LightroomExport,
                5,
                true,
                new InputGesture[0]);
        }
    }
}
