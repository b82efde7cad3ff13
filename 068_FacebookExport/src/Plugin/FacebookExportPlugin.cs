/*
 * Entry point of the Facebook export plugin for the host. The constructor validates the services
 * it receives and builds every module the host reads: a description, a command descriptor, and
 * factories for items, controls, sessions, tasks and action commands. It also builds the
 * progression window options and formatter. The control factory and the task factory share the
 * same client factory, and the upload-infos factory is passed to the task factory. After
 * construction the properties are only read, because their setters are private.
 */
using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Helpers;

using Solvanex.Analytics.Attributes;
using Solvanex.Export.Common;
using Solvanex.Export.Common.Commands;
using Solvanex.Export.Common.Upload;
using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Control;
using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.Tasks;
using Solvanex.Export.Interfaces.ActionCommand;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;

using FacebookExport.Session;
using FacebookExport.Upload;
using FacebookExport.ActionCommand;
using FacebookExport.Interfaces;


namespace FacebookExport.Plugin
{
    [AnalyticsObject]
    internal class FacebookExportPlugin : IExportPlugin
    {
        /// <summary>
        /// Composition entry point. It forwards to the main constructor with the shared
        /// DispatcherHelper.Instance, so only the dispatcher differs from a direct call.
        /// </summary>
        [ImportingConstructor]
        public FacebookExportPlugin(FacebookClientFactory facebookClientFactory, IExportStatusService exportStatusService,
                                    IProcessingService processingService, INoiseCorrectionHelper noiseCorrectionHelper,
                                    FacebookPhotoUploadInfosFactory photoUploadInfosFactory)
            : this(facebookClientFactory, exportStatusService, processingService, noiseCorrectionHelper, DispatcherHelper.Instance, photoUploadInfosFactory)
        {
        }

        /// <summary>
        /// Takes interface types, so the plugin can be built with any implementations, including
        /// replacements for the dispatcher. Each argument is checked for null before any module is
        /// created. As a result, a null argument leaves no partly built plugin behind.
        /// </summary>
        public FacebookExportPlugin(IPhotoUploadClientFactory<IFacebookClient> facebookClientFactory, IExportStatusService exportStatusService,
                                    IProcessingService processingService, INoiseCorrectionHelper noiseCorrectionHelper, IDispatcherHelper dispatcher, IPhotoUploadInfosFactory photoUploadInfosFactory)
        {
            if (facebookClientFactory == null)
                throw new ArgumentNullException("facebookClientFactory");

            if (exportStatusService == null)
                throw new ArgumentNullException("exportStatusService");

            if (processingService == null)
                throw new ArgumentNullException("processingService");

            if (noiseCorrectionHelper == null)
                throw new ArgumentNullException("noiseCorrectionHelper");

            if (dispatcher == null)
                throw new ArgumentNullException("dispatcher");

            if (photoUploadInfosFactory == null)
                throw new ArgumentNullException("photoUploadInfosFactory");

            // CommandDescriptor must be assigned before the control factory is created, because
            // the control factory takes it and later reads its icon for each view model.
            this.Description = CreateExportDecription();
            this.CommandDescriptor = CreateCommandDescriptor();
            this.ExportItemFactory = new PhotoUploadExportItemFactory();
            this.ExportControlFactory = new FacebookExportControlFactory(facebookClientFactory, this.CommandDescriptor, dispatcher);
            this.ExportSessionFactory = new FacebookExportSessionFactory();
            // Uses the same client factory as the control factory, so the options UI and the
            // upload tasks get their clients from one source.
            this.ExportTaskFactory = new PhotoUploadTaskFactory(exportStatusService, processingService, noiseCorrectionHelper, facebookClientFactory, photoUploadInfosFactory);
            this.ProgressionWindowOptions = new FacebookExportProgressionOptions();
            this.ProgressionFormatter = new FacebookExportProgressionDescription();
            this.ActionCommandFactory = new FacebookActionCommandFactory();
        }

        #region IExportModule implementation

        /// <summary>
        /// Assigned once in the constructor and never null after it completes.
        /// </summary>
        public IDescription Description { get; private set; }
        public IExportCommandDescriptor CommandDescriptor { get; private set; }
        public IExportItemFactory ExportItemFactory { get; private set; }
        public IExportControlFactory ExportControlFactory { get; private set; }
        public IExportSessionFactory ExportSessionFactory { get; private set; }
        public IExportTaskFactory ExportTaskFactory { get; private set; }
        public IActionCommandFactory ActionCommandFactory { get; private set; }
        #endregion

        #region IExportProgressionModule implementation

        /// <summary>
        /// Options and formatter are stateless objects built once per plugin.
        /// </summary>
        public IProgressionWindowOptions ProgressionWindowOptions { get; private set; }
        public IProgressionFormatter ProgressionFormatter { get; private set; }

        #endregion

        private IExportCommandDescriptor CreateCommandDescriptor()
        {
            // The pack URI loads the icon embedded in the FacebookExport assembly. The display
            // name and description come from the localized resources, and an empty gesture array
            // means the command has no keyboard shortcut.
            return new ExportCommandDescriptor("FacebookExportCommand",
                                               new Uri("pack://application:,,,/FacebookExport;component/Resources/Facebook_icon.png"),
                                               ExportIconStyle.BasicImage,
                                               Properties.Resources.FacebookExport,
                                               Properties.Resources.FacebookExportDescription,
                                               3,
                                               true, new System.Windows.Input.InputGesture[0]);
        }

        /// <summary>
        /// Both icons are pack URIs into this assembly's resources. The window title resource is
        /// used as the export's name.
        /// </summary>
        private IDescription CreateExportDecription()
        {
            return new ExportDescription
            {
                Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/FacebookExport;component/Resources/Facebook_24x24.png")),
                LargeIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/FacebookExport;component/Resources/Facebook_64x64.png")),
                IconStyle = ExportIconStyle.BasicImage,
                Name = Properties.Resources.FacebookExportWindowTitle,
            };
        }
    }
}
