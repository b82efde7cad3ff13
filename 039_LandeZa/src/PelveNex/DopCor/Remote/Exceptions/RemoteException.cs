/*
 * Exception family for failures in talking to the remote DopCor. ExceptionsConverter raises
 * CommunicationException for disposed channels and timeouts, ConnexionOpenException for
 * unreachable endpoints, and ConnexionLostException for other WCF communication errors, so
 * catching RemoteException covers all three.
 */
using PelveNex.DopCor.Exceptions;
using System;

namespace PelveNex.DopCor.Remote.Exceptions
{
    public abstract class RemoteException : DopCorException
    {
        public RemoteException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class CommunicationException : RemoteException
    {
        public CommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ConnexionOpenException : RemoteException
    {
        public ConnexionOpenException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ConnexionLostException : RemoteException
    {
        public ConnexionLostException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
