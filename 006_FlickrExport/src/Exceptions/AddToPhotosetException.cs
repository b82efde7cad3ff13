namespace FlickrExport.Exceptions
{
    using LandeZa.OpticsPro.Interfaces.Helpers;
    using FlickrNet;
    using System;

    /// <summary>
    /// Represents Flickr exception errors which are related to addPhoto.
    /// </summary>
    public class AddToPhotosetException : FlickrException
    {
        #region Constructors

        /// <summary>
        /// Create the evolved Flickr photoset exception from a Flickr Api Exception.
        /// </summary>
        /// <param name="ex">The Flickr Api Exception from which to extract the information.</param>
        /// <param name="networkConnectionHelper">Helper used to check the network status</param>
        public AddToPhotosetException(FlickrApiException ex, INetworkConnectionHelper networkConnectionHelper)
            : base(ex, networkConnectionHelper)
        {
        }

        #endregion Constructors

        /// <summary>
        /// These codes are mapped here for the add-to-photoset call. Any other code falls back to
        /// the general mapping in the base class.
        /// </summary>
        protected override FlickrError ConvertErrorCode(int flickrApiErrorCode)
        {
            switch (flickrApiErrorCode)
            {
                case 1:
                    return FlickrError.PhotosetNotFound;
                case 2:
                    return FlickrError.PhotoNotFound;
                case 3:
                    return FlickrError.PhotoAlreadyInSet;
                case 10:
                    return FlickrError.MaximumNumberOfPhotosInSet;
                default:
                    return base.ConvertErrorCode(flickrApiErrorCode);
            }
        }
    }
}
