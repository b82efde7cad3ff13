// Stand-in for the Facebook C# SDK (not served by NuGet): the exceptions 068 maps to its errors.
using System;
using System.Net;

namespace Facebook
{
    /// <summary>An error answer of the Graph API ({"error":{"message","type","code"}}).</summary>
    public class FacebookApiException : Exception
    {
        public FacebookApiException(string message, string errorType, int errorCode)
            : base(message)
        {
            ErrorType = errorType;
            ErrorCode = errorCode;
        }

        public string ErrorType { get; private set; }

        public int ErrorCode { get; private set; }
    }

    /// <summary>An error answer of type "OAuthException" (bad, expired or missing token).</summary>
    public class FacebookOAuthException : FacebookApiException
    {
        public FacebookOAuthException(string message, string errorType, int errorCode)
            : base(message, errorType, errorCode)
        {
        }
    }

    /// <summary>A network failure, or an HTTP failure whose answer is no Graph error.</summary>
    public class WebExceptionWrapper : Exception
    {
        public WebExceptionWrapper(WebException webException)
            : base(webException.Message, webException)
        {
        }
    }
}
