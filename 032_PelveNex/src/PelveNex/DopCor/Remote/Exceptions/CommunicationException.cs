/*
 * Remote-side failure carrying a message and the exception that caused it.
 */
using System;

namespace PelveNex.DopCor.Remote.Exceptions
{
    public class CommunicationException : RemoteException
    {
        public CommunicationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
