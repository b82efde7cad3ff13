/*
 * Creates one action command descriptor per export session. It pairs a packaged icon and the
 * localized "go to Flickr" tooltip with a fresh client from the injected client factory and the
 * session's photo set name, so the command can later open that set.
 */
using System;
using System.Windows.Media.Imaging;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Interfaces.ActionCommand;
using Solvanex.Export.Interfaces.Session;
using LandeZa.OpticsPro.Interfaces.Progression;
using FlickrExport.Interfaces;
using Resources = FlickrExport.Properties.Resources;

namespace FlickrExport.ActionCommand
{
    internal class FlickrActionCommandFactory : IActionCommandFactory
    {
        private readonly IPhotoUploadClientFactory<IFlickrClient> flickrClientFactory;

        internal FlickrActionCommandFactory(IPhotoUploadClientFactory<IFlickrClient> flickrClientFactory)
        {
            if (flickrClientFactory == null)
            {
                throw new ArgumentNullException(nameof(flickrClientFactory));
            }

            this.flickrClientFactory = flickrClientFactory;
        }

        public IActionCommandDescriptor Create(IExportSession exportSession, IProgression progression)
        {
            if (exportSession == null)
            {
                throw new ArgumentNullException(nameof(exportSession));
            }

            // The hard cast throws InvalidCastException for any session that is not an
            // IFlickrExportSession. The progression is not checked here, but the descriptor's
            // constructor rejects null.
            var flickrExportSession = (IFlickrExportSession) exportSession;
            return new FlickrActionCommandDescriptor(
                new BitmapImage(new Uri("pack://application:,,,/FlickrExport;component/Resources/ActionCommandIcon_20x20.png")),
                Resources.GoToFlickr,
                progression,
                flickrClientFactory.Create(),
                flickrExportSession.PhotoSet);
        }
    }
}
