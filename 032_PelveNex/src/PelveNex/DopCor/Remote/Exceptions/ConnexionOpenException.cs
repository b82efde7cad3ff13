/*
 * Remote failure raised when opening a connection; the message-only constructor passes a null
 * inner exception.
 */
using System;

namespace PelveNex.DopCor.Remote.Exceptions
{
    public class ConnexionOpenException : RemoteException
    {
        public ConnexionOpenException(string message, Exception innerException) : base(message, innerException) { }

        public ConnexionOpenException(string message) : base(message, null) { }
    }
}
