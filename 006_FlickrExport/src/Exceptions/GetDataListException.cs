/*
 * Maps API errors from list requests, where code 1 means the user does not exist, to
 * AuthenticationError.
 */
using LandeZa.OpticsPro.Interfaces.Helpers;
using FlickrNet;

namespace FlickrExport.Exceptions
{
    public class GetDataListException : FlickrException
    {
        public GetDataListException(FlickrApiException ex, INetworkConnectionHelper networkConnectionHelper) : base(ex, networkConnectionHelper)
        {
        }

        protected override FlickrError ConvertErrorCode(int flickrApiErrorCode)
        {
            const int userDoesntExist = 1;

            // Code 1 differs from CreatePhotosetException, where it means FlickrInternalError, so
            // each subclass's mapping applies only to its own call.
            return flickrApiErrorCode == userDoesntExist ? FlickrError.AuthenticationError : base.ConvertErrorCode(flickrApiErrorCode);
        }
    }
}
