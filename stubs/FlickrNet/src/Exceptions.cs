// Stand-in for the FlickrNet library (not served by NuGet): the exceptions 006 catches.
using System;

namespace FlickrNet
{
    /// <summary>An error answer of the API (&lt;rsp stat="fail"&gt;&lt;err code msg/&gt;).</summary>
    public class FlickrApiException : Exception
    {
        public FlickrApiException(int code, string message)
            : base(message)
        {
            Code = code;
            OriginalMessage = message;
        }

        public int Code { get; private set; }

        public string OriginalMessage { get; private set; }
    }

    /// <summary>An OAuth endpoint refused the request (its body, e.g. "oauth_problem=...", is the message).</summary>
    public class OAuthException : Exception
    {
        public OAuthException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>A call that needs a signed-in user was made without an access token.</summary>
    public class AuthenticationRequiredException : Exception
    {
        public AuthenticationRequiredException()
            : base("Method requires authentication but no token supplied.")
        {
        }
    }
}
