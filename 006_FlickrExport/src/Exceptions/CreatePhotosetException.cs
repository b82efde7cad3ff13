/*
 * Maps Flickr API error codes from photo set creation, where codes 1 to 3 carry set-specific
 * meanings, and passes other codes to the general mapping.
 */
using LandeZa.OpticsPro.Interfaces.Helpers;
using FlickrNet;

namespace FlickrExport.Exceptions
{
    public class CreatePhotosetException : FlickrException
    {
        public CreatePhotosetException(FlickrApiException ex, INetworkConnectionHelper networkConnectionHelper) : base(ex, networkConnectionHelper)
        {
        }

        /// <summary>
        /// This override is reached from the base constructor's virtual call. Example: code 3 gives
        /// MaximumNumberOfSet, and code 99 falls through to the base mapping and gives
        /// AuthenticationError.
        /// </summary>
        protected override FlickrError ConvertErrorCode(int flickrApiErrorCode)
        {
            const int flickrInternalError = 1;
            const int photoDoesntExist = 2;
            const int maxPlaceholdersReached = 3;

            switch (flickrApiErrorCode)
            {
                case flickrInternalError:
                    return FlickrError.FlickrInternalError;
                case photoDoesntExist:
                    return FlickrError.PhotoNotFound;
                case maxPlaceholdersReached:
                    return FlickrError.MaximumNumberOfSet;
                default:
                    return base.ConvertErrorCode(flickrApiErrorCode);
            }
        }
    }
}
