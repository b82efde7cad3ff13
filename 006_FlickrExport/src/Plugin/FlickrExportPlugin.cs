/*
 * Registers the Flickr exporter with the host as a MEF part. CreationPolicy.Shared gives one
 * instance per container, and the class carries analytics attributes. The importing constructor
 * supplies the concrete client and upload-info factories and the singleton DispatcherHelper, then
 * forwards to a constructor typed on interfaces. That constructor validates all six arguments and
 * builds every factory, descriptor and formatter once. The properties are only settable from
 * inside the class. One client factory feeds the control factory, the upload task factory and the
 * action command factory, so they all obtain clients from the same source.
 */
namespace FlickrExport.Plugin
{
    using Solvanex.Analytics.Attributes;
    using Solvanex.Export.Common;
    using Solvanex.Export.Common.Commands;
    using Solvanex.Export.Common.Interfaces.Upload;
    using Solvanex.Export.Common.Tasks;
    using Solvanex.Export.Common.Upload;
    using Solvanex.Export.Interfaces;
    using Solvanex.Export.Interfaces.ActionCommand;
    using Solvanex.Export.Interfaces.Control;
    using Solvanex.Export.Interfaces.ExportItem;
    using Solvanex.Export.Interfaces.ExportStatus;
    using Solvanex.Export.Interfaces.Session;
    using Solvanex.Export.Interfaces.Tasks;
    using LandeZa.OpticsPro.Interfaces.Helpers;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using LandeZa.OpticsPro.Interfaces.Progression;
    using PelveNex.Extensibility;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;
    using FlickrExport.ActionCommand;
    using FlickrExport.Interfaces;
    using FlickrExport.Session;
    using FlickrExport.Upload;
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using ConstResources = FlickrExport.Properties.Resources;

    [AnalyticsObject]
    [AnalyticsPayload("Plugin", "Flickr")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FlickrExportPlugin : IExportPlugin
    {
        /// <summary>
        /// MEF calls this constructor and resolves the five parameters from the container. The
        /// dispatcher is not imported; the process-wide DispatcherHelper.Instance is used instead.
        /// </summary>
        [ImportingConstructor]
        public FlickrExportPlugin(FlickrClientFactory flickrClientFactory, IExportStatusService exportStatusService, IProcessingService processingService, INoiseCorrectionHelper noiseCorrectionHelper, FlickrPhotoUploadInfosFactory photoUploadInfosFactory)
            : this(flickrClientFactory, exportStatusService, processingService, noiseCorrectionHelper, DispatcherHelper.Instance, photoUploadInfosFactory)
        {
        }

        /// <summary>
        /// Any null argument throws ArgumentNullException before any member is built, so a partly
        /// initialised plugin is never returned.
        /// </summary>
        public FlickrExportPlugin(IPhotoUploadClientFactory<IFlickrClient> flickrClientFactory, IExportStatusService exportStatusService, IProcessingService processingService, INoiseCorrectionHelper noiseCorrectionHelper, IDispatcherHelper dispatcher, IPhotoUploadInfosFactory photoUploadInfosFactory)
        {
            if (flickrClientFactory == null) throw new ArgumentNullException("flickrClientFactory");
            if (exportStatusService == null) throw new ArgumentNullException("exportStatusService");
            if (processingService == null) throw new ArgumentNullException("processingService");
            if (noiseCorrectionHelper == null) throw new ArgumentNullException("noiseCorrectionHelper");
            if (dispatcher == null) throw new ArgumentNullException("dispatcher");
            if (photoUploadInfosFactory == null) throw new ArgumentNullException("photoUploadInfosFactory");

            // CommandDescriptor must be assigned before the ExportControlFactory line. That
            // factory reads this.CommandDescriptor and would throw ArgumentNullException if it
            // were still null.
            this.Description = CreateExportDecription();
            this.CommandDescriptor = CreateCommandDescriptor();
            this.ExportItemFactory = new PhotoUploadExportItemFactory();
            this.ExportControlFactory = new FlickrExportControlFactory(flickrClientFactory, this.CommandDescriptor, dispatcher);
            this.ExportSessionFactory = new FlickrExportSessionFactory();
            // The task factory receives the same client factory as the control and action command
            // factories, plus the processing, noise-correction and status services used during
            // upload.
            this.ExportTaskFactory = new PhotoUploadTaskFactory(exportStatusService, processingService, noiseCorrectionHelper, flickrClientFactory, photoUploadInfosFactory);
            this.ActionCommandFactory = new FlickrActionCommandFactory(flickrClientFactory);
            this.ProgressionWindowOptions = new FlickrExportProgressionOptions();
            this.ProgressionFormatter = new FlickrExportProgressionDescription();
        }

        public IDescription Description { get; private set; }

        public IExportCommandDescriptor CommandDescriptor { get; private set; }

        public IExportItemFactory ExportItemFactory { get; private set; }

        public IExportControlFactory ExportControlFactory { get; private set; }

        public IExportSessionFactory ExportSessionFactory { get; private set; }

        public IExportTaskFactory ExportTaskFactory { get; private set; }

        public IActionCommandFactory ActionCommandFactory { get; private set; }

        public IProgressionWindowOptions ProgressionWindowOptions { get; private set; }

        public IProgressionFormatter ProgressionFormatter { get; private set; }

        /// <summary>
        /// Builds the command entry from a fixed identifier, an icon loaded from this assembly's
        /// resources via a pack URI, and localized name and description strings. An empty
        /// InputGesture array attaches no gestures to the command.
        /// </summary>
        private IExportCommandDescriptor CreateCommandDescriptor()
        {
            return new ExportCommandDescriptor(
                "FlickrExportCommand",
                new Uri(@"pack://application:,,,/FlickrExport;component/Resources/Flickr_icon.png"),
                ExportIconStyle.BasicImage,
                ConstResources.FlickrExport,
                ConstResources.FlickrExportDescription,
                3,
                true,
                new InputGesture[0]);
        }

        /// <summary>
        /// The small and large icons come from this assembly's 24x24 and 64x64 PNG resources, and
        /// the display name is the localized window title.
        /// </summary>
        private IDescription CreateExportDecription()
        {
            return new ExportDescription()
            {
                Icon = new BitmapImage(new Uri(@"pack://application:,,,/FlickrExport;component/Resources/Flickr_24x24.png")),
                LargeIcon = new BitmapImage(new Uri(@"pack://application:,,,/FlickrExport;component/Resources/Flickr_64x64.png")),
                IconStyle = ExportIconStyle.BasicImage,
                Name = ConstResources.FlickrExportWindowTitle
            };
        }
    }
}
