/*
 * Classifies a WebException by current connectivity. It is ServiceUnavailable when the machine is
 * online and NotConnected otherwise, and it carries that error's localized text.
 */
using PelveNex.LocalizationHelpers;
using LandeZa.OpticsPro.Interfaces.Helpers;
using System.Net;

namespace FlickrExport.Exceptions
{
    public class ConnectionException : FlickrException
    {
        private readonly string message;

        public ConnectionException(WebException ex, INetworkConnectionHelper networkConnectionHelper) : base(ex, networkConnectionHelper, networkConnectionHelper.IsConnectedToInternet ? FlickrError.ServiceUnavailable : FlickrError.NotConnected)
        {
            // The message is built once here, so Message keeps returning the same text even if
            // connectivity changes later.
            message = LocalizedEnumConverter.GetEnumDescription(Error, ", ");
        }

        public override string Message => message;
    }
}
