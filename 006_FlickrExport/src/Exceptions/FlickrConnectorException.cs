/*
 * Pairs a FlickrError code, optionally with an inner exception, through the shared generic
 * connector exception.
 */
using Solvanex.Export.Common.Exception;
using System;

namespace FlickrExport.Exceptions
{
    public class FlickrConnectorException : ConnectorException<FlickrError>
    {
        public FlickrConnectorException(FlickrError errorCode) : base(errorCode)
        {
        }

        public FlickrConnectorException(FlickrError errorCode, Exception innerException) : base(errorCode, innerException)
        {
        }
    }
}
