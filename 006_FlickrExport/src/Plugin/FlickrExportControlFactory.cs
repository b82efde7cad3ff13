/*
 * Builds the Flickr export window for the host. CreateWindowDescription returns a fixed window
 * shape that ignores the session. Create asks the client factory for a client and builds the view
 * model from that client, the session cast to the Flickr session interface, the command icon and
 * the dispatcher. The view model becomes the data context of a new control. All three dependencies
 * are checked in the constructor and then only read, so one factory instance can serve many Create
 * calls.
 */
namespace FlickrExport.Plugin
{
    using Solvanex.Export.Common;
    using Solvanex.Export.Common.Interfaces.Upload;
    using Solvanex.Export.Interfaces;
    using Solvanex.Export.Interfaces.ActionCommand;
    using Solvanex.Export.Interfaces.Control;
    using Solvanex.Export.Interfaces.Session;
    using LandeZa.OpticsPro.Interfaces.Commands;
    using PelveNex.Interfaces;
    using FlickrExport.Interfaces;
    using FlickrExport.ViewModels;
    using FlickrExport.Views;
    using System;
    using System.Windows;

    /// <summary>
    /// Flickr Export Control factory.
    /// </summary>
    internal class FlickrExportControlFactory : IExportControlFactory
    {
        private readonly IPhotoUploadClientFactory<IFlickrClient> flickrClientFactory;
        private readonly IExportCommandDescriptor commandDescriptor;
        private readonly IDispatcherHelper dispatcher;

        /// <summary>
        /// Rejecting null dependencies here makes a bad wiring fail at construction instead of
        /// inside Create, where the client factory, the descriptor's Icon and the dispatcher are
        /// all dereferenced.
        /// </summary>
        public FlickrExportControlFactory(IPhotoUploadClientFactory<IFlickrClient> flickrClientFactory, IExportCommandDescriptor commandDescriptor, IDispatcherHelper dispatcher)
        {
            if (flickrClientFactory == null)
            {
                throw new ArgumentNullException("flickrClientFactory");
            }

            if (commandDescriptor == null)
            {
                throw new ArgumentNullException("commandDescriptor");
            }

            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.flickrClientFactory = flickrClientFactory;
            this.commandDescriptor = commandDescriptor;
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// The session argument is not read, so every export gets the same non-resizable, animated
        /// window with a maximum size of 500 by 720.
        /// </summary>
        public IWindowDescription CreateWindowDescription(IExportSession session)
        {
            return new ExportWindowDescription
            {
                CanResize = false,
                MaxSize = new Size(500, 720),
                IsAnimated = true
            };
        }

        public FrameworkElement Create(IExportSession exportSession)
        {
            // The client factory is called on every Create, not once per factory. The explicit
            // cast throws InvalidCastException if the host passes a session that does not
            // implement IFlickrExportSession.
            var vm = new FlickrExportControlViewModel(
                this.flickrClientFactory.Create(),
                (IFlickrExportSession)exportSession,
                this.commandDescriptor.Icon,
                this.dispatcher);
            return new FlickrExportControl { DataContext = vm };
        }
    }
}
