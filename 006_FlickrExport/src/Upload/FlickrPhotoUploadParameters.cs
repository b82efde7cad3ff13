/*
 * Upload parameters for one file that copy the Flickr options (photo set, privacy, tags,
 * visibility) out of the export session when they are built. Changes made to the session after
 * that are not seen by an instance that already exists.
 */
namespace FlickrExport.Upload
{
    using System;

    using Solvanex.Export.Common.Interfaces.Upload;
    using Solvanex.Export.Common.Upload;

    using FlickrExport.Interfaces;

    public class FlickrPhotoUploadParameters : PhotoUploadParameters
    {
        #region Constructors
        public FlickrPhotoUploadParameters(string filePath, IPhotoUploadExportSession session)
            : base(filePath)
        {
            if(session == null)
            {
                throw new ArgumentNullException("session");
            }

            // A session of any other type is rejected here with ArgumentException. A null session
            // was already rejected above with ArgumentNullException.
            var flickrSession = session as IFlickrExportSession;
            if(flickrSession == null)
            {
                throw new ArgumentException("Expected IFlickrExportSession instance");
            }

            // All four values are read once at this point and then fixed by the private setters.
            this.PhotoSet = flickrSession.PhotoSet;
            this.Privacy = flickrSession.Privacy;
            this.Tags = flickrSession.Tags;
            this.VisibleTo = flickrSession.VisibleTo;
        }
        #endregion

        #region Properties/indexers
        public string PhotoSet { get; private set; }

        public FlickrPrivacy Privacy { get; private set; }

        public string Tags { get; private set; }

        public FlickrVisibility VisibleTo { get; private set; }
        #endregion
    }
}
