/*
 * Remote failure for a lost connection, always created with a message and a cause.
 */
using System;

namespace PelveNex.DopCor.Remote.Exceptions
{
    public class ConnexionLostException : RemoteException
    {
        public ConnexionLostException(string message, Exception innerException) : base(message, innerException) { }
    }
}
