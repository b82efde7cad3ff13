/*
 * Builds, once per shared instance, the factories and descriptors the export service uses to run
 * the Open With export. The constructor creates every part at once; only the task factory receives
 * the imported services, together with the description, which is why Description is created first.
 * The item, control and session factories need no dependencies. The description and command
 * descriptor point at fixed pack URIs into this assembly's Resources folder and at localized
 * strings, so renaming the assembly or the icon files makes the icons stop resolving.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Export.OpenWith.Properties;
using LandeZa.OpticsPro.Export.OpenWith.Session;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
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

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    /// <summary>
    /// The Open With plug-in: processes the selected images (or takes the originals) and launches
    /// the application the user chose with the resulting files. Exported to the export service as
    /// an <see cref="IExportPlugin"/> through the interface's inherited export.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenWithExportPlugin : IExportPlugin
    {
        /// <summary>
        /// The application is started as the user would start it, with its window, so the plain
        /// process runner is imported. The task factory rejects a null dependency.
        /// </summary>
        [ImportingConstructor]
        public OpenWithExportPlugin(
            IExportStatusService exportStatusService,
            IProcessingService processingService,
            IProcessingChecker processingChecker,
            INoiseCorrectionHelper noiseCorrectionHelper,
            [Import("ProcessRunner", typeof(IProcessRunner))] IProcessRunner processRunner)
        {
            // Must run before the task factory is built, because that constructor is handed
            // this.Description; reordering would pass it null.
            this.Description = this.CreateExportDescription();
            this.CommandDescriptor = this.CreateExportCommandDescriptor();
            // These three factories take no arguments, so items, controls and sessions are made
            // without any of the imported services.
            this.ExportItemFactory = new OpenWithExportItemFactory();
            this.ExportControlFactory = new OpenWithExportControlFactory();
            this.ExportSessionFactory = new OpenWithExportSessionFactory();
            this.ExportTaskFactory = new OpenWithExportTaskFactory(
                exportStatusService,
                processingService,
                processingChecker,
                noiseCorrectionHelper,
                processRunner,
                this.Description);

            // Every property is assigned only here; the private setters keep them fixed for the
            // life of the shared plug-in, so the export service always reads the same instances.
            this.ProgressionWindowOptions = new OpenWithProgressionOptions();
            this.ProgressionFormatter = new OpenWithProgressionDescription();
        }

        public IDescription Description { get; private set; }

        public IExportCommandDescriptor CommandDescriptor { get; private set; }

        public IExportItemFactory ExportItemFactory { get; private set; }

        public IExportControlFactory ExportControlFactory { get; private set; }

        public IExportSessionFactory ExportSessionFactory { get; private set; }

        public IExportTaskFactory ExportTaskFactory { get; private set; }

        /// <summary>
        /// The launched application is the follow-up, so there is no action command.
        /// </summary>
        public IActionCommandFactory ActionCommandFactory
        {
            get { return null; }
        }

        public IProgressionWindowOptions ProgressionWindowOptions { get; private set; }

        public IProgressionFormatter ProgressionFormatter { get; private set; }

        /// <summary>
        /// Name is read from the localized resources when the plug-in is constructed, so it follows
        /// the UI culture in effect at that moment.
        /// </summary>
        private ExportDescription CreateExportDescription()
        {
            return new ExportDescription
            {
                Icon = new BitmapImage(new Uri("pack://application:,,,/LandeZa.OpticsPro.Export.OpenWith;component/Resources/OpenWith_24x24.png")),
                LargeIcon = new BitmapImage(new Uri("pack://application:,,,/LandeZa.OpticsPro.Export.OpenWith;component/Resources/OpenWith_64x64.png")),
                IconStyle = ExportIconStyle.OpacityMask,
                Name = Resources.OpenWithWindowTitle
            };
        }

        private ExportCommandDescriptor CreateExportCommandDescriptor()
        {
            // The two Resources.OpenWith strings, the 4 and the true are passed by position, so
            // their meaning comes from the ExportCommandDescriptor constructor's parameter order.
            // The empty gesture array gives the command no input gestures.
            return new ExportCommandDescriptor(
                "OpenWithCommand",
                new Uri("pack://application:,,,/LandeZa.OpticsPro.Export.OpenWith;component/Resources/OpenWith_18x18.png"),
                ExportIconStyle.OpacityMask,
                Resources.OpenWith,
                Resources.OpenWith,
                4,
                true,
                new InputGesture[0]);
        }
    }
}
