/*
 * Base exception for the Flickr connector. It turns an underlying exception into a FlickrError
 * whose localized description becomes Message, and it keeps the inner exception. API failures are
 * classified from their numeric code by a virtual mapping that subclasses extend for specific
 * calls.
 */
using PelveNex.LocalizationHelpers;
using LandeZa.OpticsPro.Interfaces.Helpers;
using FlickrNet;
using PostSharp.Patterns.Contracts;
using System;

namespace FlickrExport.Exceptions
{
    public class FlickrException : Exception
    {
        private readonly INetworkConnectionHelper networkConnectionHelper;

        /// <summary>
        /// Message comes from Error and not from the inner exception, although ex.Message is also
        /// passed to the base exception.
        /// </summary>
        public FlickrException([NotNull] Exception ex, [NotNull] INetworkConnectionHelper networkConnectionHelper, FlickrError error = FlickrError.UnknownError) : base(ex.Message, ex)
        {
            this.networkConnectionHelper = networkConnectionHelper;
            Error = error;
        }

        /// <summary>
        /// Chaining first stores the connection helper, which ConvertErrorCode needs for code 105.
        /// The virtual call then dispatches to a subclass override even during construction.
        /// </summary>
        public FlickrException(FlickrApiException ex, INetworkConnectionHelper networkConnectionHelper) : this(ex, networkConnectionHelper, FlickrError.UnknownError)
        {
            Error = ConvertErrorCode(ex.Code);
        }

        public FlickrError Error { get; private set; }
        public override string Message => LocalizedEnumConverter.GetEnumDescription(Error, ", ");

        /// <summary>
        /// Example: 98 or 99 gives AuthenticationError, 105 gives ServiceUnavailable when online or
        /// NotConnected when offline, and any other code gives FlickrInternalError.
        /// </summary>
        protected virtual FlickrError ConvertErrorCode(int flickrApiErrorCode)
        {
            const int authenticationFailed = 98;
            const int invalidToken = 99;
            const int serviceCurrentlyUnavailable = 105;

            switch (flickrApiErrorCode)
            {
                case authenticationFailed:
                case invalidToken:
                    return FlickrError.AuthenticationError;
                case serviceCurrentlyUnavailable:
                    return networkConnectionHelper.IsConnectedToInternet ? FlickrError.ServiceUnavailable : FlickrError.NotConnected;
                default:
                    return FlickrError.FlickrInternalError;
            }
        }
    }
}
