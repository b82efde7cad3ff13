using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI;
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
using FileExport.Properties;
using PostSharp.Patterns.Contracts;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace FileExport.Plugin
{
    /// <summary>
    /// Enables to export OpticsPro DOP files to a variety of file formats.
    /// </summary>
    [ExportModuleType("FileExportPlugin", typeof(IExportPlugin))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [AnalyticsObject]
    public class FileExportPlugin : IExportPlugin
    {
        #region Properties

        /// <summary>
        /// Gets the object sent when OpticsPro creates the plugin.
        /// </summary>
        public IDescription Description { get; private set; }

        /// <summary>
        /// Gets the QuickExportImageCommand descriptor that allow user to access this plugin without using the Export dialog.
        /// </summary>
        public IExportCommandDescriptor CommandDescriptor { get; private set; }

        /// <summary>
        /// Gets or sets the factory that allows the creation of export items.
        /// </summary>
        public IExportItemFactory ExportItemFactory { get; private set; }

        /// <summary>
        /// Gets or sets the user control used to image export options.
        /// </summary>
        public IExportControlFactory ExportControlFactory { get; private set; }

        /// <summary>
        /// Gets or sets the factory that allows the creation of export sessions.
        /// </summary>
        public IExportSessionFactory ExportSessionFactory { get; private set; }

        /// <summary>
        /// The class that will be used to create Task during the export.
        /// </summary>
        public IExportTaskFactory ExportTaskFactory { get; private set; }

        /// <summary>
        /// Gets the ActionCommand that will be used ar the end of the export process.
        /// </summary>
        public IActionCommandFactory ActionCommandFactory { get; private set; }

        /// <summary>
        /// Gets the OpticsPro.Interfaces.Progression.IProgressionWindowOptions used for the export progression.
        /// </summary>
        public IProgressionWindowOptions ProgressionWindowOptions { get; private set; }

        /// <summary>
        /// Gets the OpticsPro.Interfaces.Progression.IProgressionFormatter used to format the export progression title/labels.
        /// </summary>
        public IProgressionFormatter ProgressionFormatter { get; private set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Every parameter is [NotNull], so PostSharp rejects a null dependency before the body
        /// runs. The part is Shared, so MEF builds one plugin per container. QuickFileExportCommand
        /// imports that same instance under the "FileExportPlugin" name given in the
        /// ExportModuleType attribute, and renaming either side breaks that import.
        /// </summary>
        [ImportingConstructor]
        public FileExportPlugin([NotNull] ISidecarService sidecarService,
                                [NotNull] IDopFileSourceHandler fileSourceHandler,
                                [NotNull] IExportStatusService exportStatusService,
                                [NotNull] IProcessingService processingService,
                                [NotNull] IProcessingChecker processingChecker,
                                [NotNull] INoiseCorrectionHelper noiseCorrectionHelper,
                                [NotNull] IDopOutputSettingsManager outputSettingsManager,
                                [NotNull] IOpticsProEliteFeature opticsProEliteFeature,
                                [NotNull] IMainWindowService mainWindowService)
        {
            // Description must be assigned before the task factory is built, because that factory
            // receives this.Description; moving this line later would pass null.
            this.Description = this.CreateExportDecription();
            this.CommandDescriptor = this.CreateCommandDescriptor();
            // Each factory receives only the services it uses. The plugin keeps no references of
            // its own to the injected services.
            this.ExportItemFactory = new FileExportItemFactory(sidecarService, fileSourceHandler);
            this.ExportControlFactory = new FileExportControlFactory(opticsProEliteFeature, mainWindowService);
            this.ExportSessionFactory = new FileExportSessionFactory(outputSettingsManager);
            this.ExportTaskFactory = new FileExportTaskFactory(exportStatusService, processingService, processingChecker, noiseCorrectionHelper, this.Description);
            this.ProgressionWindowOptions = new FileExportProgressionOptions();
            this.ProgressionFormatter = new FileExportProgressionDescription();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Either Ctrl+Alt+P or Ctrl+K triggers the quick export. Both text arguments use
        /// ProcessDescription, which is also the title FileExportProgressionDescription shows in
        /// the progress window.
        /// </summary>
        private IExportCommandDescriptor CreateCommandDescriptor()
        {
            IList<InputGesture> gestures = new List<InputGesture>();
            gestures.Add(new KeyGesture(Key.P, ModifierKeys.Control | ModifierKeys.Alt));
            gestures.Add(new KeyGesture(Key.K, ModifierKeys.Control));

            // This pack URI resolves only if the icon is built as a Resource in the FileExport
            // assembly.
            ExportCommandDescriptor descriptor = new ExportCommandDescriptor("FileExportCommand",
                                                                             new Uri("pack://application:,,,/FileExport;component/Resources/Export_to_disk_icon.png"),
                                                                             ExportIconStyle.OpacityMask,
                                                                             Resources.ProcessDescription,
                                                                             Resources.ProcessDescription,
                                                                             0,
                                                                             true,
                                                                             gestures);
            return descriptor;
        }

        /// <summary>
        /// Supplies the small and large icons, the icon style and the display name. The Popup style
        /// matches the one given to the command descriptor.
        /// </summary>
        private IDescription CreateExportDecription()
        {
            ExportDescription description = new ExportDescription();

            // BitmapImage loads from the pack URI when it is constructed, so a missing resource
            // surfaces as an exception from the plugin constructor.
            description.Icon = new BitmapImage(new Uri("pack://application:,,,/FileExport;component/Resources/Export_to_disk_24x24.png"));
            description.LargeIcon = new BitmapImage(new Uri("pack://application:,,,/FileExport;component/Resources/Export_to_disk_64x64.png"));
            description.IconStyle = ExportIconStyle.OpacityMask;
            description.Name = Resources.ProcessWindowTitle;

            return description;
        }

        #endregion Methods
    }
}
