/*
 * Defines the Facebook error codes and the exception that carries one. Through the enum converter,
 * each code has localizable default text; texts containing {0} take one format argument. Several
 * codes share the same text, such as the two authorization failures and the two unknown-error
 * codes. The exception only passes the code, and optionally an inner exception, to the generic
 * connector exception base.
 */
using Solvanex.Export.Common.Exception;
using System;
using System.ComponentModel;

namespace FacebookExport.Exceptions
{
    [Localizable(true)]
    [TypeConverter(typeof(PelveNex.LocalizationHelpers.LocalizedEnumConverter))]
    public enum FacebookError
    {
        [PelveNex.LocalizationHelpers.LocalizableEnum("An unknown error occurred ({0})")]
        UnknownError,
        [PelveNex.LocalizationHelpers.LocalizableEnum("Upload failed ({0})")]
        UploadFailure,
        [PelveNex.LocalizationHelpers.LocalizableEnum("Authorization failed")]
        AuthenticationError,
        [PelveNex.LocalizationHelpers.LocalizableEnum("Facebook is not available at the moment")]
        ServiceUnavailable,
        [PelveNex.LocalizationHelpers.LocalizableEnum("LandeZa OpticsPro could not connect to Facebook. Please make sure you are connected to the Internet or try again later")]
        NotConnected,
        [PelveNex.LocalizationHelpers.LocalizableEnum("An unknown error occurred ({0})")]
        FacebookInternalError,
        [PelveNex.LocalizationHelpers.LocalizableEnum("Authorization failed")]
        PermissionError,
    }

    public class FacebookConnectorException : ConnectorException<FacebookError>
    {
        public FacebookConnectorException(FacebookError errorCode) : base(errorCode) { }

        public FacebookConnectorException(FacebookError errorCode, Exception innerException)
            : base(errorCode, innerException) { }
    }
}
