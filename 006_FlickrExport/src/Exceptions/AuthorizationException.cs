/*
 * Wraps an OAuth failure, always classifying it as AuthenticationError, whatever the inner
 * exception says.
 */
using LandeZa.OpticsPro.Interfaces.Helpers;
using FlickrNet;

namespace FlickrExport.Exceptions
{
    public class AuthorizationException : FlickrException
    {
        public AuthorizationException(OAuthException ex, INetworkConnectionHelper networkConnectionHelper) : base(ex, networkConnectionHelper, FlickrError.AuthenticationError)
        {
        }
    }
}
